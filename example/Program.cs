// Plays the survey host's part: creates the connection and the plug-in, sets the file and the
// import settings, starts the import and prints what the connection received.
// Usage: dotnet run --project example -- FILE INSTRUMENTTYPE
using System;
using System.Globalization;
using System.Linq;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Modules.Survey.Import.RO;
using Autodesk.Map.IM.Modules.Survey.ImportAPI;

TBConnection connection = new TBConnection();
ROImportPlugIn plugIn = new ROImportPlugIn(connection);
Console.WriteLine("Format: " + plugIn.FormatName + ", author: " + plugIn.Author);

plugIn.FileName = args[0];
plugIn.SelectedInstrumentType = Enum.Parse<InstrumentType>(args[1]);
plugIn.ImportAngleUnit = MeasuringUnit.Gon;
plugIn.ImportPressureUnit = MeasuringUnit.Hectopascal;
plugIn.ImportTemperatureUnit = MeasuringUnit.Celsius;

string result;
try {
   result = plugIn.StartImport() ?? "null";
} catch (SurveyImportException exception) {
   result = exception.Message;
}

foreach (object row in connection.Stations.Concat<object>(connection.Measurements)
   .Concat(connection.Coordinates).Concat(connection.ControlDistances)) {
   Console.WriteLine(row.GetType().Name + ": " + string.Join(", ",
      row.GetType().GetProperties().Select(p => p.Name + " " + Show(p.GetValue(row)))));
}
foreach (string message in plugIn.ErrorMessages) {
   Console.WriteLine("Message: " + message);
}
Console.WriteLine("Result: " + result);

static string Show(object value) {
   if (value == null || value is double number && number == Constant.NullDouble) {
      return "missing";
   }
   return Convert.ToString(value, CultureInfo.InvariantCulture);
}
