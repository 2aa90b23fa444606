/*
 * A UI Text that reads back its content with the line breaks of its current layout and in a
 * right-to-left order. The setter stores the raw string. Each read of text lays the raw string out
 * at the rect's size and puts a line ending at each soft wrap. It then passes the whole result
 * through RtlFix. BaseText returns the raw string unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UPersian.Utils;

namespace UPersian.Components
{
    [AddComponentMenu("UI/RtlText")]
    public class RtlText : Text
    {
        protected char LineEnding = '\n';

        public string BaseText
        {
            get { return base.text; }
        }

        public override string text
        {
            get
            {
                string str = base.text;
                // The layout is run again on every read of text, using the current rect size, so
                // the wrap points follow the rect's current width.
                cachedTextGenerator.Populate(str, GetGenerationSettings(rectTransform.rect.size));

                // If the generator's lines are not a List, the getter returns null.
                List<UILineInfo> lines = cachedTextGenerator.lines as List<UILineInfo>;
                if (lines == null)
                    return null;

                string final = string.Empty;
                for (int i = 0; i < lines.Count; i++)
                {
                    if (i < lines.Count - 1)
                    {
                        int startIndex = lines[i].startCharIdx;
                        int length = lines[i + 1].startCharIdx - lines[i].startCharIdx;
                        final += str.Substring(startIndex, length);
                        // A line ending is added only where the layout wrapped, not where the text
                        // already breaks. For "abc def" wrapped after "abc ", the lines start at 0
                        // and 4, and the result is "abc " then LineEnding then "def".
                        if (final.Length > 0 && final[final.Length - 1] != '\n' && final[final.Length - 1] != '\r')
                            final += LineEnding;
                    }
                    else
                        final += str.Substring(lines[i].startCharIdx);
                }

                // The line breaks are placed before the right-to-left fix, so the wraps come from
                // the layout of the unfixed text.
                return final.RtlFix();
            }
            set
            {
                base.text = value;
            }
        }
    }
}
