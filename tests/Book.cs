using System.IO;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Modules.Survey.ImportAPI;
using Xunit;

namespace Autodesk.Map.IM.Modules.Survey.Import.RO.Tests {
   /// <summary>
   /// Writes field books and imports them as the host does.
   /// </summary>
   static class Book {
      /// <summary>
      /// A line of 72 columns: the code from column 1, each text from its 1-based column, and '!'
      /// closing column 72.
      /// </summary>
      internal static string Line(string code, params (int Column, string Text)[] fields) {
         char[] line = new string(' ', 72).ToCharArray();
         code.CopyTo(0, line, 0, code.Length);
         foreach ((int column, string text) in fields) {
            text.CopyTo(0, line, column - 1, text.Length);
         }
         line[71] = '!';
         return new string(line);
      }

      internal static Result Import(InstrumentType instrumentType, params string[] lines) {
         return Import(instrumentType, MeasuringUnit.Gon, lines);
      }

      /// <summary>
      /// Imports the lines; Error holds the SurveyImportException's message, or null.
      /// </summary>
      internal static Result Import(InstrumentType instrumentType, MeasuringUnit angleUnit, params string[] lines) {
         string fileName = Path.GetTempFileName();
         File.WriteAllLines(fileName, lines);
         Result result = new Result { Connection = new TBConnection() };
         result.PlugIn = new ROImportPlugIn(result.Connection) {
            FileName = fileName,
            SelectedInstrumentType = instrumentType,
            ImportAngleUnit = angleUnit,
            ImportPressureUnit = MeasuringUnit.Hectopascal,
            ImportTemperatureUnit = MeasuringUnit.Celsius
         };
         try {
            Assert.Null(result.PlugIn.StartImport());
         } catch (SurveyImportException exception) {
            result.Error = exception.Message;
         } finally {
            File.Delete(fileName);
         }
         return result;
      }

      internal class Result {
         internal TBConnection Connection;
         internal ROImportPlugIn PlugIn;
         internal string Error;
      }
   }
}
