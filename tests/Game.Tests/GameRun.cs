using System;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json.Linq;

namespace Game.Tests
{
    /// <summary>
    /// Runs the host as a player would, in its own process, with a data folder of its own; the saved
    /// progress stays in that folder from one run to the next.
    /// </summary>
    public sealed class GameRun : IDisposable
    {
        public readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        private static readonly string PassLock = new MyPassLock().passLock;

        public GameRun()
        {
            Directory.CreateDirectory(DataDir);
        }

        private string PrefsFile
        {
            get { return Path.Combine(DataDir, "playerprefs.json"); }
        }

        /// <summary>The game server stand-in's folder for the next runs; null: the host's copy of stubs/server.</summary>
        public string ServerDir;

        /// <summary>The device's language and region for the next runs (LANG, for example fa_IR.UTF-8); null: this process's.</summary>
        public string Culture;

        /// <summary>Starts the game, feeds it the commands and returns what it printed.</summary>
        public string Play(params string[] commands)
        {
            var start = new ProcessStartInfo("dotnet", "Host.dll")
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = System.Text.Encoding.UTF8,
            };
            start.Environment["GAME_DATA_DIR"] = DataDir;
            if (ServerDir != null)
                start.Environment["GAME_SERVER_DIR"] = ServerDir;
            if (Culture != null)
                start.Environment["LANG"] = Culture;
            using (var process = Process.Start(start))
            {
                var output = process.StandardOutput.ReadToEndAsync();
                var error = process.StandardError.ReadToEndAsync();
                var input = new StreamWriter(process.StandardInput.BaseStream, new System.Text.UTF8Encoding(false));
                input.Write(string.Join("\n", commands) + "\n");
                input.Close();
                if (!process.WaitForExit(180000))
                    process.Kill(true);
                Log = error.Result;
                return output.Result;
            }
        }

        /// <summary>What the last run wrote to its log (standard error).</summary>
        public string Log { get; private set; }

        private JObject Prefs()
        {
            return File.Exists(PrefsFile) ? JObject.Parse(File.ReadAllText(PrefsFile)) : new JObject();
        }

        public JToken Pref(string key)
        {
            return Prefs()[key];
        }

        /// <summary>A value kept through GameCenter, decrypted; null when missing.</summary>
        public string Saved(string key)
        {
            var cipher = (string)Pref(key);
            return cipher != null && new DESEncryption().TryDecrypt(cipher, PassLock, out var plain) ? plain : null;
        }

        /// <summary>Sets saved values before a run: ints and strings as PlayerPrefs keeps them, or encrypted as GameCenter does.</summary>
        public void Seed(string key, object value, bool encrypted = false)
        {
            var prefs = Prefs();
            prefs[key] = encrypted ? new DESEncryption().Encrypt(value.ToString(), PassLock) : JToken.FromObject(value);
            File.WriteAllText(PrefsFile, prefs.ToString());
        }

        /// <summary>A player past the first-level tutorial, at the given place, with these coins.</summary>
        public void SeedProgress(int chapter, int level, int absoluteLevel, int coins = 200)
        {
            Seed("tut", absoluteLevel >= 33 ? 33 : absoluteLevel >= 19 ? 19 : absoluteLevel >= 5 ? 5 : absoluteLevel >= 3 ? 3 : 1);
            Seed("coins", coins, true);
            Seed("gjs", "{\"lastCh\":" + chapter + ",\"lastLv\":" + level + ",\"curCh\":" + chapter + ",\"curLv\":" + level
                + ",\"allLv\":" + absoluteLevel + ",\"lalv\":" + absoluteLevel + "}", true);
        }

        public void Dispose()
        {
            try
            {
                Directory.Delete(DataDir, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
