// Stand-in for the survey host's API: the base class of its file format plug-ins, which reads the
// file and stores what the plug-in inserts in the connection.
using System.Collections.Generic;
using System.IO;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.UnitSupport;

namespace Autodesk.Map.IM.Modules.Survey.ImportAPI {
   /// <summary>
   /// Serves the file to a plug-in and keeps what it inserts in the connection's lists. The first
   /// ReadLine reads the whole file, then each call returns the next line and advances CurrentLine.
   /// Stations get their count plus one as FID; measurements and coordinates need an existing
   /// station FID, and control distances need identifiers found among stations, measurements or
   /// coordinates. ThrowImportException joins the collected messages with newlines.
   /// </summary>
   public abstract class FileFormatPlugIn {
      readonly TBConnection connection;
      readonly List<string> errorMessages = new List<string>();
      string[] lines = null;

      protected FileFormatPlugIn(TBConnection connection) {
         this.connection = connection;
      }

      public abstract string FormatName { get; }
      public abstract string Author { get; }
      public abstract string StartImport();

      #region set by the host's import dialog
      public string FileName { get; set; }
      public InstrumentType SelectedInstrumentType { get; set; }
      public MeasuringUnit ImportAngleUnit { get; set; }
      public MeasuringUnit ImportPressureUnit { get; set; }
      public MeasuringUnit ImportTemperatureUnit { get; set; }
      #endregion

      /// <summary>
      /// The 1-based number of the last line read.
      /// </summary>
      public int CurrentLine { get; private set; }

      /// <summary>
      /// The messages the host shows after the import.
      /// </summary>
      public IReadOnlyList<string> ErrorMessages {
         get { return errorMessages; }
      }

      /// <summary>
      /// The file's next line, or null at its end.
      /// </summary>
      public string ReadLine() {
         if (lines == null) {
            lines = File.ReadAllLines(FileName);
         }
         if (CurrentLine >= lines.Length) {
            return null;
         }
         return lines[CurrentLine++];
      }

      public void AddErrorMessage(string message) {
         errorMessages.Add(message);
      }

      protected void ThrowImportException() {
         throw new SurveyImportException(string.Join("\n", errorMessages));
      }

      public long InsertStation(string identifier, string fieldCode, double instrumentHeight,
         double temperature, double pressure, double other) {
         long fid = connection.Stations.Count + 1;
         connection.Stations.Add(new StationRow(fid, identifier, fieldCode, instrumentHeight, temperature, pressure, other));
         return fid;
      }

      public long InsertStation() {
         return InsertStation(null, null, Constant.NullDouble, Constant.NullDouble, Constant.NullDouble, Constant.NullDouble);
      }

      public void InsertMeasurement(MeasureType measureType, long stationFID, string identifier, string fieldCode,
         PointType pointType, double targetHeight, double lengthOffset, double crossOffset, double distance,
         DistanceType distanceType, double horizontalAngle, double verticalAngle, VAngleType verticalAngleType,
         double heightDifference) {
         CheckStation(stationFID);
         connection.Measurements.Add(new MeasurementRow(measureType, stationFID, identifier, fieldCode, pointType,
            targetHeight, lengthOffset, crossOffset, distance, distanceType, horizontalAngle, verticalAngle,
            verticalAngleType, heightDifference));
      }

      public void InsertCoordinate(long stationFID, string identifier, string fieldCode, PointType pointType,
         double east, double north, double elevation) {
         CheckStation(stationFID);
         connection.Coordinates.Add(new CoordinateRow(stationFID, identifier, fieldCode, pointType, east, north, elevation));
      }

      public void InsertControlDistance(string fromIdentifier, string fromFieldCode, string toIdentifier,
         string toFieldCode, double distance) {
         CheckPoint(fromIdentifier);
         CheckPoint(toIdentifier);
         connection.ControlDistances.Add(new ControlDistanceRow(fromIdentifier, fromFieldCode, toIdentifier, toFieldCode, distance));
      }

      void CheckStation(long stationFID) {
         if (!connection.Stations.Exists(s => s.FID == stationFID)) {
            throw new ImportMeasurementException(string.Format("No station has the FID {0}", stationFID));
         }
      }

      void CheckPoint(string identifier) {
         if (!connection.Stations.Exists(s => s.Identifier == identifier)
            && !connection.Measurements.Exists(m => m.Identifier == identifier)
            && !connection.Coordinates.Exists(c => c.Identifier == identifier)) {
            throw new ImportInvalidDataException(string.Format("No imported point has the identifier {0}", identifier));
         }
      }
   }
}
