using System;
using iTextSharp.text.pdf;

namespace OpticalFiberEndFaceDetector
{
    // Reorders right-to-left text, already reshaped, for display: iTextSharp writes a phrase
    // left to right as it is given, so Arabic and Persian text must reach it in display order.
    public static class BidiConverter
    {
        // Each bracket beside its mirrored form.
        private const string Mirrors = "()[]{}<>«»";

        // rightToLeft is the paragraph's base direction. logicalToDisplay false asks for the
        // inverse, display to logical order: reversing runs by their levels is its own inverse
        // once the levels are worked out from the text as it stands, so both take the same steps.
        public static string Convert(string text, bool rightToLeft, bool logicalToDisplay)
        {
            char[] chars = text.ToCharArray();
            if (chars.Length == 0)
                return text;
            byte[] levels = new BidiOrder(chars, 0, chars.Length, (sbyte)(rightToLeft ? 1 : 0)).GetLevels(new[] { chars.Length });

            // Rule L4: a bracket at an odd (right-to-left) level shows its mirrored form.
            int highest = 0, lowestOdd = int.MaxValue;
            for (int i = 0; i < chars.Length; i++)
            {
                highest = Math.Max(highest, levels[i]);
                if (levels[i] % 2 == 1)
                {
                    lowestOdd = Math.Min(lowestOdd, levels[i]);
                    int mirror = Mirrors.IndexOf(chars[i]);
                    if (mirror >= 0)
                        chars[i] = Mirrors[mirror ^ 1];
                }
            }

            // Rule L2: from the highest level down to the lowest odd one, reverse every run of
            // characters at that level or above.
            for (int level = highest; level >= lowestOdd; level--)
            {
                for (int start = 0; start < chars.Length; start++)
                {
                    if (levels[start] < level)
                        continue;
                    int end = start;
                    while (end + 1 < chars.Length && levels[end + 1] >= level)
                        end++;
                    Array.Reverse(chars, start, end - start + 1);
                    start = end;
                }
            }
            return new string(chars);
        }
    }
}
