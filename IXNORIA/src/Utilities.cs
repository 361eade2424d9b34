/*
 * Checks strings against the character rules of one of several modes and reads enum Description
 * attributes. LegalCharacters first requires the string to come back unchanged from an ASCII round
 * trip through StringEncoding, then filters it by the chosen CharactersToCheck mode against the
 * shared read-only character tables. IntegerNumericsOnly does the same round trip before requiring
 * every character to be a digit.
 */
using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.ComponentModel;

namespace IXNORIA
{
  public static class Utilities
  {

    private static readonly char[] HTTPHeaderAllowedSpecial = {':' ,';','+','-','/','\\','?','.','!','_','*','@','$'};

    /// <summary>
    /// Standard, Notes and FileName reject these, but Notes lets whitespace such as tab and newline
    /// through before this table is consulted.
    /// </summary>
    private static readonly char[] BannedCharacters = new char[]
      { '\x0' , '\x01' , '\x02' , '\x03' , '\x04' , '\x05' , '\x06' , '\x07',
        '\x08' , '\t' , '\n' , '\x0B' , '\x0C' , '\r' , '\x0E' , '\x0F',
        '\x10' , '\x11' , '\x12' , '\x13' , '\x14' , '\x15' , '\x16' , '\x17',
        '\x18' , '\x19' , '\x1A' , '\x1B' , '\x1C' , '\x1D' , '\x1E' , '\x1F',
        '"' , '&' , '\'' , '*' , ':', ';' , '<' , '>' , '\x5C' , '`' , '|' , '\x7F' , '%' };

    /// <summary>
    /// Used only by FileName, on top of BannedCharacters; '.' and '/' sit here, so they are counted
    /// separately below.
    /// </summary>
    private static readonly char[] BannedFromFileSystem = new char[]{'+',',','.','/','=','?','[',']','^','{','}','~'};

    public static Encoding StringEncoding
    {
      get
      {
        return Encoding.ASCII;
      }
    }

    public static CultureInfo ApplicationOutputCulture
    {
      get
      {
        return CultureInfo.InvariantCulture;
      }
    }

    /// <summary>
    /// Returns true only for a non-null ASCII string whose every character passes the mode's
    /// filter.
    /// </summary>
    public static bool LegalCharacters(string str, CharactersToCheck validate = CharactersToCheck.Standard)
    {
      bool legal = false;
      // Null input leaves the result false.
      if (str != null)
      {
        char[] original = str.ToCharArray();
        // Round-tripping through ASCII turns every non-ASCII character into '?', so the comparison
        // fails for any non-ASCII input; a '?' typed by the user survives unchanged.
        char[] chars = StringEncoding.GetChars(StringEncoding.GetBytes(str));
        legal = original.SequenceEqual(chars);
        if (legal)
        {
          if (validate == CharactersToCheck.FileName)
          {
                char[] nameChars = Array.FindAll(chars, c => !BannedCharacters.Contains(c) && !BannedFromFileSystem.Contains(c) && (char.IsLetterOrDigit(c) || char.IsPunctuation(c)));
            char[] dots = Array.FindAll(chars, c => c == '.');
            // Split drops empty segments, so a leading, trailing or doubled '/' fails the count.
            // The index test needs a character between the last '/' and the '.'. For example,
            // "dir/a.txt" gives 7 name characters + 1 + 1 = 9, two segments, and 5 - 3 = 2, so it
            // passes. "dir/.txt" gives 4 - 3 = 1 and fails, and ".txt" with no '/' gives 0 - (-1)
            // = 1 and fails.
            char[] slashes = Array.FindAll(chars, c => c == '/');
            // The name needs exactly one '.'. The '.' and '/' are counted apart because both are
            // excluded from nameChars.
            if (dots.Length == 1 && nameChars.Length + dots.Length + slashes.Length == chars.Length)
              legal = str.Split(new string[1]{ "/" }, StringSplitOptions.RemoveEmptyEntries).Length == slashes.Length + 1 && str.IndexOf('.') - str.LastIndexOf('/') > 1;
            else
              legal = false;
          }
          else
          {
            char[] allowed = new char[1];
            // HTTPHeader ignores BannedCharacters, so ':', ';', '*' and '\\' pass here even though
            // the other modes reject them.
            if (validate == CharactersToCheck.Standard)
              allowed = Array.FindAll(chars, c => !BannedCharacters.Contains(c) && (char.IsLetterOrDigit(c) || char.IsWhiteSpace(c) || char.IsPunctuation(c) || char.IsSymbol(c)));
            else if (validate == CharactersToCheck.HTTPHeader)
              allowed = Array.FindAll(chars, c => char.IsLetterOrDigit(c) || c == ' ' || HTTPHeaderAllowedSpecial.Contains(c));
            else if (validate == CharactersToCheck.Notes)
              allowed = Array.FindAll(chars, c => Environment.NewLine.Contains(c) || char.IsWhiteSpace(c) || !BannedCharacters.Contains(c) && (char.IsLetterOrDigit(c) || char.IsPunctuation(c) || char.IsSymbol(c)));
                legal = allowed.Length == chars.Length;
          }
        }
      }
      return legal;
    }

    /// <summary>
    /// Signs, decimal points and spaces fail, so "-5" and "1.0" return false; null also returns
    /// false.
    /// </summary>
    public static bool IntegerNumericsOnly(string str)
    {
      bool numeric = true;
      if (str != null)
      {
        char[] chars = StringEncoding.GetChars(StringEncoding.GetBytes(str));
        // An empty string passes, since 0 digits equals 0 characters. Non-ASCII digits become '?'
        // and fail.
        if (Array.FindAll(chars, c => char.IsDigit(c)).Length != chars.Length)
          numeric = false;
      }
      else
        numeric = false;
      return numeric;
    }

    public static string GetEnumDescription(Enum value)
    {
      // The value must name a single defined member; otherwise GetField finds no field.
      var descriptions =(DescriptionAttribute[])(value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false));
      // Only the first Description attribute found is used.
      if (descriptions != null && descriptions.Length > 0)
        return descriptions[0].Description;
      // Members without a Description fall back to their name.
      return value.ToString();
    }

    /// <summary>
    /// Selects which filter LegalCharacters applies; Standard is the default.
    /// </summary>
    public enum CharactersToCheck
    {
      Standard,
      FileName,
      Notes,
      HTTPHeader,
    }
  }
}
