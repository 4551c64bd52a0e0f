/*
 * Tests the importer's GPS rover path through Book.Import, where K lines become coordinates and KO
 * lines become control distances. Each test checks the rows in the connection, the plug-in's
 * messages and the error text. A message alone drops one value or line while the import goes on;
 * an Error means the import stopped.
 */
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Modules.Survey.ImportAPI;
using Xunit;
using static Autodesk.Map.IM.Modules.Survey.Import.RO.Tests.Book;

namespace Autodesk.Map.IM.Modules.Survey.Import.RO.Tests {
   public class GpsRoverTests {
      /// <summary>
      /// Builds a K line with the identifier at column 15, field code FP at 25, point type at 29,
      /// east at 31, north at 43 and elevation 412.345 at 64.
      /// </summary>
      static string K(string identifier, string pointType, string east = "2600000.000", string north = "1200000.000") {
         return Line("K", (15, identifier), (25, "FP"), (29, pointType), (31, east), (43, north), (64, "412.345"));
      }

      /// <summary>
      /// Builds a KO line with the from-point at 5, the to-point at 15 and the distance at 43; the
      /// from and to field codes FP and MP stand at 55 and 61.
      /// </summary>
      static string KO(string from, string to, string distance) {
         return Line("KO", (5, from), (15, to), (43, distance), (55, "FP"), (61, "MP"));
      }

      [Fact]
      public void ImportsCoordinatesAndControlDistance() {
         Result result = Book.Import(InstrumentType.Gpsctrlrover,
            K("1001", "1", "2600100.250", "1200050.500"),
            K("2001", "5"),
            KO("1001", "2001", "41.982"));

         Assert.Null(result.Error);
         // A rover file has no ST line, yet every coordinate hangs on one station whose identifier
         // is null.
         StationRow station = Assert.Single(result.Connection.Stations);
         Assert.Null(station.Identifier);
         // Point type 1 gives Known and 5 gives New. The second line uses the helper's default
         // east and north.
         Assert.Equal(new[] {
            new CoordinateRow(station.FID, "1001", "FP", PointType.Known, 2600100.25, 1200050.5, 412.345),
            new CoordinateRow(station.FID, "2001", "FP", PointType.New, 2600000, 1200000, 412.345) },
            result.Connection.Coordinates);
         Assert.Equal(new ControlDistanceRow("1001", "FP", "2001", "MP", 41.982), Assert.Single(result.Connection.ControlDistances));
         Assert.Empty(result.PlugIn.ErrorMessages);
      }

      [Fact]
      public void PointTypeCodesGiveKnownNewOrAMessage() {
         // Codes 2 and 9 map like 1 and 5. Code 0 still goes in, as NewPoint, but adds one
         // message.
         Result result = Book.Import(InstrumentType.Gpsctrlrover, K("1", "2"), K("2", "9"), K("3", "0"));

         Assert.Null(result.Error);
         Assert.Equal(new[] { PointType.Known, PointType.New, PointType.NewPoint },
            result.Connection.Coordinates.ConvertAll(c => c.PointType));
         Assert.Equal("Coordinate point type error  0  cannot convert to type  3", Assert.Single(result.PlugIn.ErrorMessages));
      }

      [Fact]
      public void NonDigitPointTypeEndsTheImportNamingFieldAndLine() {
         Result result = Book.Import(InstrumentType.Gpsctrlrover, K("1", "1"), K("2", "X"));

         // 2 is the line and 29 the column of the point type field.
         Assert.Contains("Coordinate point type  Type  2  Id  29", result.Error);
      }

      [Fact]
      public void CoordinateWithoutNorthIsSkippedWithAMessage() {
         Result result = Book.Import(InstrumentType.Gpsctrlrover, K("1", "1"), K("2", "5", north: ""));

         Assert.Null(result.Error);
         Assert.Equal("1", Assert.Single(result.Connection.Coordinates).Identifier);
         Assert.Equal("Source points and target point are not acceptable for transformation",
            Assert.Single(result.PlugIn.ErrorMessages));
      }

      [Fact]
      public void CoordinateLineUnderAnotherInstrumentEndsTheImport() {
         // Coordinate lines are accepted only under the rover instrument, so under Tachyeometer
         // the first K line stops the import before any station exists.
         Result result = Book.Import(InstrumentType.Tachyeometer, K("1", "1"));

         Assert.Equal("Point  should be instrument type", result.Error);
         Assert.Empty(result.Connection.Stations);
      }

      [Fact]
      public void ControlDistancesGoInAfterTheSessionsAndNeedADistance() {
         Result result = Book.Import(InstrumentType.Gpsctrlrover,
            KO("1", "2", "10.5"), KO("1", "2", ""), K("1", "1"), K("2", "5"));

         Assert.Null(result.Error);
         Assert.Equal(10.5, Assert.Single(result.Connection.ControlDistances).Distance);
         Assert.Equal("Distance value is null  2", Assert.Single(result.PlugIn.ErrorMessages));
      }

      [Fact]
      public void ControlDistanceToAPointNeverImportedEndsTheImport() {
         Result result = Book.Import(InstrumentType.Gpsctrlrover, K("1", "1"), KO("1", "9999", "10.5"));

         // The second part is the stub's CheckPoint message, joined by a newline as
         // ThrowImportException joins the collected messages.
         Assert.Equal("Unsupported data value\nNo imported point has the identifier 9999", result.Error);
         Assert.Empty(result.Connection.ControlDistances);
      }
   }
}
