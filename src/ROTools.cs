namespace Autodesk.Map.IM.Modules.Survey.Import.RO
{
  using System;
  
  using Autodesk.Map.IM.Modules.Survey.ImportAPI;
  using Autodesk.Map.IM.Modules.Survey.Import.RO.Exceptions;
  using System.Globalization;

  /// <summary>
  /// Help methods for RO import
  /// </summary>
  public class ROTools
  {
    /// <summary>
    /// Fetches the sign.
    /// </summary>
    /// <param name="str">The STR.</param>
    /// <param name="index">The index.</param>
    /// <returns></returns>
    public static int FetchSignData(string str, int index)
    {
      // Positions are 1-based: index 1 reads the first character. Any character other than '-'
      // (blank or '+') yields +1.
      string sign = str.Substring(index - 1, 1);
      if (sign.Equals("-"))
        return -1;
      else
        return 1;

    }

    /// <summary>
    /// Fetches the double code data.
    /// </summary>
    /// <param name="str">The STR.</param>
    /// <param name="startIndex">The start index.</param>
    /// <param name="length">The length.</param>
    /// <param name="word">The word.</param>
    /// <param name="lineNumber"></param>
    /// <returns></returns>
    public static double FetchDoubleCodeData(string str, int startIndex, int length, string word, int lineNumber)
    {
      // startIndex is 1-based, so the field spans startIndex-1 .. startIndex+length-2 in the
      // string; a line shorter than that throws ArgumentOutOfRangeException, which is not turned
      // into an ROFormatException.
      string doubleString = str.Substring(startIndex - 1, length);
      double doubleCode = Constant.NullDouble;

      try
      {
        // An all-blank field is not an error: it returns Constant.NullDouble so callers can tell
        // "absent" from a parsed zero.
        if (doubleString.Trim() == string.Empty)
        {
          return doubleCode;
        }

        // Invariant culture makes '.' the decimal separator whatever the machine locale is, e.g. "
        // 12.345" parses to 12.345.
        doubleCode = Double.Parse(doubleString, CultureInfo.InvariantCulture);

      }
      catch (FormatException)
      {
        // The reported range is startIndex to startIndex+length, e.g. start 5 and length 4 report
        // columns 5 to 9.
        throw new ROFormatException(Properties.Resources.ExceptionROFormatContainNonnumbericalChar012, word, lineNumber, startIndex, startIndex + length);
      }
      return doubleCode;
    }

    /// <summary>
    /// Fetches the int code data.
    /// </summary>
    /// <param name="str">The STR.</param>
    /// <param name="startIndex">The start index.</param>
    /// <param name="length">The length.</param>
    /// <param name="word">The word.</param>
    /// <param name="lineNumber"></param>
    /// <returns></returns>
    public static int FetchIntCodeData(string str, int startIndex, int length, string word, int lineNumber)
    {
      string intString = str.Substring(startIndex - 1, length);
      int intCode     = Constant.NullInt;

      try
      {
        // Unlike the double case, a blank field is not tolerated here and raises
        // ROFormatException. Only FormatException is mapped; OverflowException passes through
        // unchanged.
        intCode = int.Parse(intString, CultureInfo.InvariantCulture);
      }
      catch (FormatException)
      {
        throw new ROFormatException(Properties.Resources.ExceptionROFormatContainNonnumbericalChar012, word, lineNumber, startIndex, startIndex + length);
      }
      return intCode;
    }

    /// <summary>
    /// Fetches the byte code data.
    /// </summary>
    /// <param name="str">The STR.</param>
    /// <param name="startIndex">The start index.</param>
    /// <param name="length">The length.</param>
    /// <param name="word">The word.</param>
    /// <param name="lineNumber"></param>
    /// <returns></returns>
    public static byte FetchByteCodeData(string str, int startIndex, int length, string word, int lineNumber)
    {
      string byteString = str.Substring(startIndex - 1, length);
      byte   byteCode   = 0;

      try
      {
        // Values outside 0..255 throw OverflowException, which is not mapped to ROFormatException.
        byteCode = byte.Parse(byteString, CultureInfo.InvariantCulture);
      }
      catch (FormatException)
      {
        throw new ROFormatException(Properties.Resources.ExceptionROFormatContainNonnumbericalChar012, word, lineNumber, startIndex, startIndex + length);
      }
      return byteCode;

    }

    /// <summary>
    /// Fetches the long code data.
    /// </summary>
    /// <param name="str">The STR.</param>
    /// <param name="startIndex">The start index.</param>
    /// <param name="length">The length.</param>
    /// <param name="word">The word.</param>
    /// <param name="lineNumber"></param>
    /// <returns></returns>
    public static long FetchLongCodeData(string str, int startIndex, int length, string word, int lineNumber)
    {
      string longString = str.Substring(startIndex - 1, length);
      long longCode     = Constant.NullLong;
      try
      {
        // Parsed with the current culture, unlike the other numeric fetchers.
        longCode = long.Parse(longString);
      }
      catch (FormatException)
      {
        throw new ROFormatException(Properties.Resources.ExceptionROFormatContainNonnumbericalChar012, word, lineNumber, startIndex, startIndex + length);
      }
      return longCode;

    }

    /// <summary>
    /// Fetches the string code data.
    /// </summary>
    /// <param name="str">The STR.</param>
    /// <param name="startIndex">The start index.</param>
    /// <param name="length">The length.</param>
    /// <returns></returns>
    public static string FetchStringCodeData(string str, int startIndex, int length)
    {
      string originalString   = str.Substring(startIndex - 1, length);
      // Surrounding blanks and then leading zeros are removed, e.g. " 00123 " becomes "123"; a
      // field of only zeros or blanks becomes an empty string.
      return originalString.Trim().TrimStart('0');
    }
  }
}
