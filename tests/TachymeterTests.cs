/*
 * Tests the tachymeter and levelling path, where an ST line opens a station and the point lines
 * after it become that station's measurements. Codes on the station line set instrument height,
 * vertical angle type (hc), distance type (dc), temperature, pressure and target height; codes on
 * a point line set its own target height and offsets. The tests check which values carry over
 * within a station, which start afresh at the next one, and which faults skip one point rather
 * than end the import.
 */
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Modules.Survey.ImportAPI;
using Xunit;
using static Autodesk.Map.IM.Modules.Survey.Import.RO.Tests.Book;

namespace Autodesk.Map.IM.Modules.Survey.Import.RO.Tests {
   public class TachymeterTests {
      static string ST(string controlCodes, string fieldCode = "FP") {
         // The station identifier 100 goes at column 5, the field code at 25 and the control codes
         // at 31.
         return Line("ST", (5, "100"), (25, fieldCode), (31, controlCodes));
      }

      /// <summary>
      /// A point line: the identifier stands at column 5 for AP and A2, at 15 for the others.
      /// </summary>
      static string Point(string code, string identifier, string distance, string horizontal, string vertical,
         string controlCodes = "") {
         // AP and A2 start with A, so their identifier moves to column 5.
         int column = code[0] == 'A' ? 5 : 15;
         // Distance goes at 45, horizontal angle at 55 and the vertical value at 64.
         return Line(code, (column, identifier), (25, "MP"), (31, controlCodes), (45, distance), (55, horizontal), (64, vertical));
      }

      [Fact]
      public void ImportsStationAndMeasurements() {
         Result result = Book.Import(InstrumentType.Tachyeometer,
            ST("ih1.550 hc2 dc1 te18 dr720"),
            Point("AP", "200", "85.432", "0.0000", "100.1234", "zh1.600"),
            Point("N2", "1002", "52.123", "210.0000", "101.2345"),
            Point("NP", "1003", "", "300.5000", "99.0000", "lv0.5 qv-0.2"));

         Assert.Null(result.Error);
         // ih1.550 gives instrument height 1.55, te18 gives temperature 18 and dr720 gives
         // pressure 0.72 × 1.33322387415; the last value stays null.
         Assert.Equal(new StationRow(1, "100", "FP", 1.55, 18, 0.72 * 1.33322387415, Constant.NullDouble),
            Assert.Single(result.Connection.Stations));
         // AP gives a Type2 base point, N2 a Type1 and NP a Type2. The zh1.600 on the AP line
         // carries to the later points, while lv and qv set offsets only on their own line.
         Assert.Equal(new[] {
            new MeasurementRow(MeasureType.Type2, 1, "200", "MP", PointType.BasePoint, 1.6, Constant.NullDouble,
               Constant.NullDouble, 85.432, DistanceType.Tachy_Laser, 0, 100.1234, VAngleType.ZenithAngle, Constant.NullDouble),
            new MeasurementRow(MeasureType.Type1, 1, "1002", "MP", PointType.NewPoint, 1.6, Constant.NullDouble,
               Constant.NullDouble, 52.123, DistanceType.Tachy_Laser, 210, 101.2345, VAngleType.ZenithAngle, Constant.NullDouble),
            new MeasurementRow(MeasureType.Type2, 1, "1003", "MP", PointType.NewPoint, 1.6, 0.5,
               -0.2, Constant.NullDouble, DistanceType.Tachy_Laser, 300.5, 99, VAngleType.ZenithAngle, Constant.NullDouble) },
            result.Connection.Measurements);
         Assert.Empty(result.PlugIn.ErrorMessages);
      }

      [Fact]
      public void LevellingImportsHeightDifferences() {
         // Under the Rotation instrument with hc5, the value at column 64 is read as the height
         // difference.
         Result result = Book.Import(InstrumentType.Rotation,
            ST("ih1.550 hc5"),
            Point("NP", "1001", "", "", "-0.412"),
            Point("NP", "1002", "", "", ""));

         Assert.Null(result.Error);
         Assert.Equal(-0.412, Assert.Single(result.Connection.Measurements).HeightDifference);
         Assert.Equal("Height difference value is null  3", Assert.Single(result.PlugIn.ErrorMessages));
      }

      [Fact]
      public void SecondStationStartsASessionWithItsOwnValues() {
         Result result = Book.Import(InstrumentType.Tachyeometer,
            ST("ih1.550 hc2 dc1 te18 dr720 zh1.6"),
            Point("NP", "1001", "45.678", "123.4567", "98.7654", "lv0.5 qv0.2"),
            Point("NP", "1002", "", "123.4567", "98.7654"),
            ST("ih1.700 hc2", "FP2"),
            Point("NP", "1003", "", "10.0000", "99.0000"));

         Assert.Null(result.Error);
         // The repeated station identifier 100 is accepted, and the stub gives this station FID 2.
         StationRow second = result.Connection.Stations[1];
         // The first station's temperature and pressure are not carried over, because this station
         // sets only ih and hc.
         Assert.Equal(new StationRow(2, "100", "FP2", 1.7, Constant.NullDouble, Constant.NullDouble, Constant.NullDouble), second);
         MeasurementRow[] rows = result.Connection.Measurements.ToArray();
         Assert.Equal((1L, 0.5, 0.2), (rows[0].StationFID, rows[0].LengthOffset, rows[0].CrossOffset));
         // zh1.6 from the station line still gives target height 1.6 here, while lv and qv reset
         // to null after their own line.
         Assert.Equal((1L, Constant.NullDouble, Constant.NullDouble, 1.6), (rows[1].StationFID, rows[1].LengthOffset, rows[1].CrossOffset, rows[1].TargetHeight));
         // The second station has no dc code, so its distance type is Unknown and its target
         // height starts at null again.
         Assert.Equal((2L, DistanceType.Unknown, Constant.NullDouble), (rows[2].StationFID, rows[2].DistanceType, rows[2].TargetHeight));
      }

      [Theory]
      [InlineData(MeasuringUnit.Gon, "400.5000", "99.0000", "Horizontal angle value beyond range  2")]
      [InlineData(MeasuringUnit.Degree, "10.0000", "360.5000", "Vertical angle value beyond range")]
      [InlineData(MeasuringUnit.Radian, "6.5000", "1.5000", "Horizontal angle value beyond range  2")]
      public void AngleOutOfRangeForTheUnitSkipsOnlyThatPoint(MeasuringUnit unit, string horizontal, string vertical, string message) {
         // In each unit, 400.5 gon, 360.5 degrees and 6.5 radians are out of range, while 1.0 and
         // 1.5 stay valid.
         Result result = Book.Import(InstrumentType.Tachyeometer, unit,
            ST("hc2"),
            Point("NP", "1001", "", horizontal, vertical),
            Point("NP", "1002", "", "1.0000", "1.5000"));

         Assert.Null(result.Error);
         Assert.Equal("1002", Assert.Single(result.Connection.Measurements).Identifier);
         Assert.Equal(message, Assert.Single(result.PlugIn.ErrorMessages));
      }

      [Fact]
      public void MeasurementWithoutVerticalTypeIsSkippedWithAMessage() {
         // The station has no hc code, so the point has no vertical angle type and is dropped with
         // a message.
         Result result = Book.Import(InstrumentType.Tachyeometer, ST("dc1"), Point("NP", "1001", "", "10.0000", "99.0000"));

         Assert.Null(result.Error);
         Assert.Empty(result.Connection.Measurements);
         Assert.Equal("No vertical angle control characters  2", Assert.Single(result.PlugIn.ErrorMessages));
      }

      [Theory]
      [InlineData("Station field code is null  1", "ih1.550 hc2", "", "")]
      [InlineData("Distance type is null  2", "hc2", "FP", "45.678")]
      public void StationOrMeasurementErrorsEndTheImport(string error, string controlCodes, string fieldCode, string distance) {
         // An empty station field code ends the import. So does a distance on a point whose
         // station gave no dc code; a point without a distance imports as Unknown instead.
         Result result = Book.Import(InstrumentType.Tachyeometer,
            ST(controlCodes, fieldCode), Point("NP", "1001", distance, "10.0000", "99.0000"));

         Assert.Equal(error, result.Error);
         Assert.Empty(result.Connection.Measurements);
      }

      [Fact]
      public void MeasurementBeforeAnyStationEndsTheImport() {
         // The hc2 here is on a point line, and with no ST line before it the import ends.
         Result result = Book.Import(InstrumentType.Tachyeometer, Point("NP", "1001", "", "10.0000", "99.0000", "hc2"));

         Assert.StartsWith("The measurement error should be on the station error", result.Error);
      }

      [Fact]
      public void StationLineUnderAnotherInstrumentEndsTheImport() {
         // ST lines are refused under the GPS rover, as K lines are under Tachyeometer.
         Result result = Book.Import(InstrumentType.Gpsctrlrover, ST("hc2"));

         Assert.Equal("Point  should be instrument type", result.Error);
      }
   }
}
