/*
 * Static string helpers for display text. They format signed numbers, build identifiers from free
 * text, write Roman numerals, take the first word and validate names. They also split a name into
 * two lines at the space nearest its middle.
 */
using System.Text;
using System.Text.RegularExpressions;

namespace App
{
  public static class TextUtils
  {
    private static readonly string[] romanSymbols = new[] {"I", "IV", "V", "IX", "X", "XL", "L", "XC", "C", "CD", "D", "CM", "M"};
    private static readonly int[] romanValues = new[] {1, 4, 5, 9, 10, 40, 50, 90, 100, 400, 500, 900, 1000};

    public static string FormatSigned(int value)
    {
      // Zero gets no sign: 5 gives "+5", 0 gives "0" and -3 gives "-3".
      return value <= 0 ? "" + value : "+" + value;
    }

    public static string ToIdentifier(string src)
    {
      // Capitalizes the first letter after the start, a digit or any other character, keeps digits
      // and drops everything else. E.g. " my item-2b " gives "MyItem2B".
      var dst = src.Trim();
      var len = dst.Length;
      var first = true;
      var sb = new StringBuilder();
      for (int i = 0; i < len; i++)
      {
        char c = dst[i];
        if (char.IsLetter(c))
        {
          if (first)
          {
            first = false;
            sb.Append(char.ToUpper(c));
          }
          else
          {
            sb.Append(c);
          }
        }
        else if (char.IsNumber(c))
        {
          first = true;
          sb.Append(dst[i]);
        }
        else
        {
          first = true;
        }
      }

      dst = sb.ToString();
      // A result starting with a digit gets a leading underscore, e.g. "2nd" becomes "2Nd" and
      // then "_2Nd".
      if (dst.Length > 0 && dst[0] != '_' && !char.IsLetter(dst[0]))
        dst = "_" + dst;

      return dst;
    }

    public static string ToRoman(int value)
    {
      var tmp = value;
      var res = "";

      // Greedy from the largest value down, e.g. 1994 becomes M, CM, XC, IV = "MCMXCIV"; zero or a
      // negative value gives "".
      for (int i = romanSymbols.Length - 1; i >= 0; i--)
      {
        while (tmp >= romanValues[i])
        {
          tmp -= romanValues[i];
          res += romanSymbols[i];
        }
      }
      return res;
    }

    public static string FirstWord(string name)
    {
      if (name == null)
        return null;

      const string split = " ";

      int i = name.IndexOf(split);
      if (i == -1)
        return name;

      return name.Substring(0, i);
    }

    public static bool IsValidName(string name)
    {
      // Rejects names that contain '#', start with a digit or equal "no name" in any letter case.
      return !name.Contains("#") && new Regex("^\\d.*").IsMatch(name) == false && (name.ToLower() != "no name");
    }

    public static string WrapText(string name)
    {
      name = name.Trim();
      var nameLen = name.Length;
      // A name with no space is returned trimmed but unbroken.
      if (name.LastIndexOf(" ") == -1)
        return name;

      // Scans outward from the middle in both directions until either index lands on a space. E.g.
      // "ab cd ef" (length 8) starts at index 4, reaches index 5 on the right and becomes "ab
      // cd\nef".
      int middle = nameLen / 2;
      var i0 = middle;
      var i1 = middle;
      while (name[i0] != ' ' && name[i1] != ' ')
      {
        if (i0 > 0)
          i0--;

        if (i1 < nameLen - 1)
          i1++;

        if (i0 == 0 && i1 == nameLen - 1)
          break;
      }
      // Prefers the left index when it is on a space, otherwise takes the right one.
      i0 = name[i0] != ' ' ? i1 : i0;

      return name.Substring(0, i0) + '\n' + name.Substring(i0 + 1);
    }
  }
}
