/*
 * Tests how the importer treats problem lines: line-length and control-code messages, the limit on
 * counted messages, uncounted notices for unsupported codes, comment lines, the 99 end marker and
 * unknown codes. It also tests the ROTools field readers directly. The pairs of tests show where a
 * problem only adds a message and where the same kind of problem ends the import.
 */
using Autodesk.Map.IM.Modules.Survey.Import.RO.Exceptions;
using Autodesk.Map.IM.Modules.Survey.ImportAPI;
using Xunit;
using static Autodesk.Map.IM.Modules.Survey.Import.RO.Tests.Book;

namespace Autodesk.Map.IM.Modules.Survey.Import.RO.Tests {
   public class LineAndMessageTests {
      /// <summary>
      /// A rover K line with its control codes at column 55.
      /// </summary>
      static string K(string identifier, string controlCodes = "") {
         return Line("K", (15, identifier), (25, "FP"), (29, "1"), (31, "2600000.000"), (43, "1200000.000"), (55, controlCodes));
      }

      /// <summary>
      /// Trimming the trailing '!' characters leaves a line whose length the importer rejects with
      /// a message; the expected text is in SixthCountedMessageEndsTheImport.
      /// </summary>
      static readonly string wrongLength = K("1").TrimEnd('!');

      [Fact]
      public void MalformedControlCodeGivesAMessageAndTheLineGoesIn() {
         Result result = Book.Import(InstrumentType.Gpsctrlrover, K("1", "ih:x"));

         // The malformed ih code only adds a message, and the coordinate itself still goes in.
         Assert.Null(result.Error);
         Assert.Single(result.Connection.Coordinates);
         Assert.Equal("Control characters line has invalid format  Point code  1  Number  ih", Assert.Single(result.PlugIn.ErrorMessages));
      }

      [Fact]
      public void SixthCountedMessageEndsTheImport() {
         Result result = Book.Import(InstrumentType.Gpsctrlrover,
            wrongLength, wrongLength, wrongLength, wrongLength, wrongLength, wrongLength, K("1"));

         Assert.Equal(7, result.PlugIn.ErrorMessages.Count);
         Assert.Equal("Measurement line length  6  is not between from 36 characters to 73 characters", result.PlugIn.ErrorMessages[5]);
         Assert.Equal("The messages beyond threshold  5", result.PlugIn.ErrorMessages[6]);
         Assert.Empty(result.Connection.Coordinates);

         string malformed = K("1", "ih:x");
         result = Book.Import(InstrumentType.Gpsctrlrover, malformed, malformed, malformed, malformed, malformed, malformed);

         Assert.Equal("Line is found not to be parsed by the Regex 6\nThe messages beyond threshold  5", result.PlugIn.ErrorMessages[6]);
      }

      [Fact]
      public void UnsupportedCodesGoInAsNewPointsWithUncountedNotices() {
         string[] codes = { "ZG", "ZR", "RV", "DH", "KP" };
         string[] lines = new string[11];
         lines[0] = Line("ST", (5, "100"), (25, "FP"), (31, "hc2"));
         for (int i = 0; i < codes.Length; i++) {
            lines[1 + i] = wrongLength;
            lines[6 + i] = Line(codes[i], (15, "100" + i), (25, "MP"), (55, "10.0000"), (64, "99.0000"));
         }
         Result result = Book.Import(InstrumentType.Tachyeometer, lines);

         Assert.Null(result.Error);
         Assert.Equal(5, result.Connection.Measurements.Count);
         Assert.All(result.Connection.Measurements, m => Assert.Equal((PointType.NewPoint, MeasureType.Type2), (m.PointType, m.MeasureType)));
         // The 10 messages are 5 line-length messages plus one notice per code. Those 5 already
         // reach the threshold, so the import ending normally shows the notices are not counted.
         Assert.Equal(10, result.PlugIn.ErrorMessages.Count);
         Assert.Equal("Measurement  line on line  number  ZG is converted as new point type because not supported control code is found",
            result.PlugIn.ErrorMessages[5]);
      }

      [Fact]
      public void CommentsAreSkippedAndNinetyNineEndsReading() {
         // 99 stops reading, so K("2") and ZZ are never read; as an unknown code, ZZ would
         // otherwise end the import.
         Result result = Book.Import(InstrumentType.Gpsctrlrover, "* short comment", K("1"), "99", K("2"), "ZZ");

         Assert.Null(result.Error);
         Assert.Equal("1", Assert.Single(result.Connection.Coordinates).Identifier);
         Assert.Empty(result.PlugIn.ErrorMessages);
      }

      [Fact]
      public void UnknownCodeEndsTheImport() {
         Result result = Book.Import(InstrumentType.Gpsctrlrover, K("1"), Line("XY", (15, "2")));

         Assert.Equal("Unhandled Control code for this measurement Point code  XY  Type  2", result.Error);
      }

      [Fact]
      public void ToolsReadBlankNumericAndStringFields() {
         // A blank field gives Constant.NullDouble, not zero.
         Assert.Equal(Constant.NullDouble, ROTools.FetchDoubleCodeData("K     ", 2, 4, "East coordinate", 7));
         ROFormatException exception = Assert.Throws<ROFormatException>(
            () => ROTools.FetchDoubleCodeData("K  1x2 ", 2, 4, "East coordinate", 7));
         // The message names the field label passed in, with 7 as Type and 2 as Id.
         Assert.Equal("Project info has non numberic character  Point code  East coordinate  Type  7  Id  2", exception.Message);
         // Leading zeros and the surrounding spaces go, so 00120 reads as 120 and an all-zero
         // field as an empty string.
         Assert.Equal("120", ROTools.FetchStringCodeData("K  00120  ", 2, 8));
         Assert.Equal("", ROTools.FetchStringCodeData("K  000    ", 2, 8));
      }
   }
}
