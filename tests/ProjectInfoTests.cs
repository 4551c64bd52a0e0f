/*
 * Tests the project header at the top of a book. Its lines import without messages,
 * ROProjectInfo.Parse reads the header values from them, and a date it cannot parse gives a
 * counted message.
 */
using System;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Modules.Survey.ImportAPI;
using Xunit;
using static Autodesk.Map.IM.Modules.Survey.Import.RO.Tests.Book;

namespace Autodesk.Map.IM.Modules.Survey.Import.RO.Tests {
   public class ProjectInfoTests {
      static readonly string[] header = {
         "1==================================================",
         "= Projektname: Example Project",
         "===================================================",
         "= Instrument: 118302   Beobachter: 100",
         "===================================================",
         "= Projekt-Nr: 15756803   GEO-Profil: DEFAULT",
         "= Mut.-Nr.: 5695   27.09.06   09:15",
         "= Temperatur -5   Druck 720",
         "===================================================" };

      static readonly string coordinate = Line("K", (15, "1001"), (25, "FP"), (29, "1"), (31, "2600000.000"), (43, "1200000.000"));

      [Fact]
      public void HeaderBeforeABookImportsWithoutMessages() {
         Result result = Book.Import(InstrumentType.Gpsctrlrover, [.. header, coordinate]);

         Assert.Null(result.Error);
         Assert.Single(result.Connection.Coordinates);
         Assert.Empty(result.PlugIn.ErrorMessages);
      }

      [Fact]
      public void ParseReadsTheHeaderValues() {
         ROProjectInfo info = new ROProjectInfo(MeasuringUnit.Hectopascal, MeasuringUnit.Celsius);
         for (int i = 0; i < header.Length; i++) {
            // Parse takes each line with its 1-based number and returns true for every header
            // line, including the separator lines.
            Assert.True(info.Parse(header[i], i + 1));
         }

         // The date and time sit on the Mut.-Nr. line, and 27.09.06 reads as the year 2006.
         Assert.Equal(new DateTime(2006, 9, 27, 9, 15, 0), info.DateTime);
         Assert.Equal(("118302", "100", 15756803, 5695, -5.0),
            (info.Instrument, info.Operator, info.ProjectNum, info.MutationNumber, info.Temperature));
         // Druck 720, read under the Hectopascal unit given above, is expected as 0.72 ×
         // 1.33322387415, about 0.96.
         Assert.Equal(0.72 * 1.33322387415, info.Pressure);
      }

      [Fact]
      public void UnparsableHeaderValueGivesACountedMessage() {
         string wrongLength = Line("K", (15, "1")).TrimEnd('!');
         Result result = Book.Import(InstrumentType.Gpsctrlrover,
            "= Mut.-Nr.: 5695   45.13.06   09:15", wrongLength, wrongLength, wrongLength, wrongLength, wrongLength);

         // Day 45 in month 13 cannot be parsed. That message plus five line-length messages makes
         // six counted, one past the threshold of 5.
         Assert.Equal("Project info date could not be parsed  1", result.PlugIn.ErrorMessages[0]);
         Assert.Contains("The messages beyond threshold  5", result.Error);
      }
   }
}
