using System.Linq;
using UnityEngine;
using UPersian.Components;
using UPersian.Utils;
using Xunit;

namespace Game.Tests
{
    [Collection("In-process engine")]
    public class TextAndSaveTests
    {
        [Fact]
        public void RtlTextShapesPersianForDisplay()
        {
            // The first commit's example component in a scene of its own, built as the host builds scenes.
            Player.scenes[9] = () => Player.Fill(new GameObject("example").AddComponent<UPersianTextExample>().gameObject);
            Player.LoadScene(9);
            var text = Player.Roots.Single(root => root.name == "example").GetComponentsInChildren<RtlText>()[0];
            Assert.Equal("سلام بدون نیاز به تغییر متن!", text.BaseText);
            Assert.Equal(text.BaseText.RtlFix(), text.text);
            Assert.StartsWith("!", text.text);
            Assert.EndsWith("\uFEE1\uFEFC\uFEB3", text.text);
            text.text = "سلام\nدل";
            // Initial seen, final lam-alef, isolated meem, laid out left to right; each line on its own.
            Assert.Equal("\uFEE1\uFEFC\uFEB3\n\uFEDD\uFEA9", text.text);
            Assert.Equal("سلام\nدل", text.BaseText);
            Assert.True("سلام".IsRtl());
            Assert.False("Version 1.0".IsRtl());
            Assert.Equal("\uFEF1\uFEAA\uFEE3", "مدی".RtlFix());
        }

        [Fact]
        public void SavedValuesAreEncryptedAndAWrongPasswordFailsToDecrypt()
        {
            using (var game = new GameRun())
            {
                game.Play("wait 2", "back", "swipe سر", "swipe در", "swipe سرد", "wait 3");
                var cipher = (string)game.Pref("gjs");
                Assert.DoesNotContain("allLv", cipher);
                Assert.Contains("\"allLv\":2", game.Saved("gjs"));
                // A wrong key fails on the padding, except by rare chance, and never gives the value back.
                var opened = new DESEncryption().TryDecrypt(cipher, "not-the-pass-lock", out var plain);
                Assert.False(opened && plain == game.Saved("gjs"));
            }
        }
    }
}
