/*
 * Static scanning helpers for the expression language. Each Read method starts at index, advances
 * it past what it accepted and returns the accepted text or value, so a caller sees that nothing
 * was read when index is unchanged. Numbers are kept as fixed-point integers with 8 fractional
 * bits, 256 per unit, and FixedToInt and FixedToString convert back.
 */
using System;
using System.Globalization;

namespace App.Expressions
{
    public class Tokenizer
    {
        /// <summary>
        /// Greedy: takes the longest known form at index. Characters in the first group are always
        /// one character long. The second group may take a trailing '=', so "&lt;=" and "?=" are
        /// read whole. '&amp;' is read only as "&amp;&amp;", '|' may be doubled, and ':' may be
        /// followed by '?' or ':'. A lone '&amp;' or any other character returns an empty string
        /// without moving index.
        /// </summary>
        public static string ReadOperator(string text, ref int index)
        {
            var length = text.Length;
            var start = index;
            if (index >= length)
            {
                return "";
            }
            var ch = text[index];
            switch (ch)
            {
                case '$':
                case '(':
                case ')':
                case ',':
                case '.':
                case ';':
                case '@':
                case '[':
                case ']':
                    index++;
                    break;

                case '?':
                case '!':
                case '%':
                case '*':
                case '+':
                case '-':
                case '/':
                case '<':
                case '=':
                case '>':
                case '\\':
                    index++;
                    if ((index < length) && (text[index] == '='))
                    {
                        index++;
                    }
                    break;

                case '&':
                    if (((index + 1) < length) && (text[index + 1] == '&'))
                    {
                        index += 2;
                    }
                    break;

                case '|':
                    index++;
                    if ((index < length) && (text[index] == '|'))
                    {
                        index++;
                    }
                    break;

                case ':':
                    index++;
                    if ((index < length) && ((text[index] == '?') || (text[index] == ':')))
                    {
                        index++;
                    }
                    break;
            }
            return text.Substring(start, index - start);
        }

        public static void SkipWhitespace(string text, ref int index)
        {
            var length = text.Length;
            while ((index < length) && char.IsWhiteSpace(text[index]))
            {
                index++;
            }
        }

        public static bool IsIdentStart(char c)
        {
            // Also accepts the quote character, so a primed name such as x'y is read as one
            // identifier.
            return (((((c >= 'a') && (c <= 'z')) || ((c >= 'A') && (c <= 'Z'))) || (c == '_')) || (c == '\''));
        }

        public static bool IsDecimalDigit(char c)
        {
            return ((c >= '0') && (c <= '9'));
        }

        public static string ReadIdentifier(string text, ref int index)
        {
            var length = text.Length;
            var start = index;
            while (index < length)
            {
                var ch = text[index];
                if (!IsIdentStart(ch) && !IsDecimalDigit(ch))
                {
                    break;
                }
                index++;
            }
            return text.Substring(start, index - start);
        }

        /// <summary>
        /// Reads digits, then an optional '.' and more digits, so a second '.' ends the number.
        /// "1.5" gives 384, and ".5" gives 128.
        /// </summary>
        public static int ReadNumber(string text, ref int index)
        {
            int length = text.Length;
            int start = index;
            while (index < length)
            {
                if (!char.IsDigit(text[index]))
                {
                    break;
                }
                index++;
            }
            if ((index < length) && (text[index] == '.'))
            {
                index++;
                while (index < length)
                {
                    var ch = text[index];
                    if (!char.IsDigit(ch))
                    {
                        break;
                    }
                    index++;
                }
            }
            string str = text.Substring(start, index - start);
            var value = float.Parse(str, CultureInfo.InvariantCulture);
            return ToFixedPoint(value);
        }

        public static int ToFixedPoint(float value)
        {
            // Multiplies by 256, adds 0.1 and truncates: 1.5 gives 384.1 and then 384, while 0.3
            // gives 76.9 and then 76.
            return (int)((value * 256f) + 0.1f);
        }

        public static int FixedToInt(int value)
        {
            // Arithmetic shift, so fractions round toward negative infinity: 384 gives 1, and -128
            // gives -1.
            return (value >> 8);
        }

        public static string FixedToString(int value)
        {
            // Formats with two decimals in the invariant culture: 384 gives "1.50".
            return (value / 256f).ToString("0.00", CultureInfo.InvariantCulture);
        }

        public static void LogMessage(string message)
        {
            UnityEngine.Debug.Log(message);
        }
    }
}
