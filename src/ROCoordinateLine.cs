/*
 * Parses a coordinate record made of a point identifier, a field code, a one-digit point type and
 * east, north and elevation values, and inserts it through the plugin under the current station.
 * When a line of this kind is built while File.StationFID is still unset, it also inserts the
 * station and marks itself as a station line, and ROFile then opens a new session for it.
 * Coordinate lines are accepted only when the GPS rover instrument type is selected.
 */
#region

using Autodesk.Map.IM.Modules.Survey.Import.RO.Exceptions;
using Autodesk.Map.IM.Modules.Survey.Import.RO.Properties;
using Autodesk.Map.IM.Modules.Survey.ImportAPI;

#endregion

namespace Autodesk.Map.IM.Modules.Survey.Import.RO {
   /// <summary>
   /// Handles coordinates in the RO input format.
   /// Structure:
   ///     0...4 .....15.....25 ..29  .31 ......43............64...    80 .82 .......95
   ///     0     SP1_________PNOK_lx  .XKo........YKo.........hKo..            FNr
   /// </summary>
   internal class ROCoordinateLine : ROMeasureLine {
      double eastCoordinate = Constant.NullDouble;
      double northCoordinate = Constant.NullDouble;
      double elevationCoordinate = Constant.NullDouble;

      internal double EastCoordinate {
         get { return eastCoordinate; }
      }

      internal double NorthCoordinate {
         get { return northCoordinate; }
      }

      internal double ElevationCoordinate {
         get { return elevationCoordinate; }
      }

      internal ROCoordinateLine(string rawline, int lineNumber, ROFile file, PointType ptType)
         : base(rawline, lineNumber, file, ptType) {
         // Only a line that finds no station opens one; while File.StationFID stays set, later
         // coordinate lines join the same session.
         if (File.StationFID == Constant.NullLong) {
            isStationLine = true;
            if (File.Plugin.SelectedInstrumentType != InstrumentType.Gpsctrlrover) {
               throw new ROFormatException(Resources.MessageInstrumentUnexpected);
            }
            // The station is inserted during construction, before Parse runs, so it exists even if
            // this line later fails its checks.
            File.StationFID = File.Plugin.InsertStation();
         }
      }

      public override void Insert() {
         if (!Check()) {
            return;
         }          // measurement is invalid
         try {
            File.Plugin.InsertCoordinate(File.StationFID, Identifier, FieldCode, PointType, EastCoordinate, NorthCoordinate, ElevationCoordinate);
         } catch (ImportMeasurementException e) {
            throw new ROFormatException(string.Format(Resources.ExceptionROFormatUnsupportedDataValue, LineNumber), e);
         } catch (ImportInvalidDataException e) {
            throw new ROFormatException(string.Format(Resources.ExceptionROFormatUnsupportedDataValue, LineNumber), e);
         }
      }

      public override bool Parse() {
         Identifier = ROTools.FetchStringCodeData(Line, ROConstants.newPointIdentifierStartPos, ROConstants.identifierLength);
         if (string.IsNullOrEmpty(Identifier)) Identifier = null;
         FieldCode = ROTools.FetchStringCodeData(Line, ROConstants.fieldCodeStartPos, ROConstants.coordinateFieldCodeLength);
         if (string.IsNullOrEmpty(FieldCode)) FieldCode = null;
         var ptCode = ROTools.FetchByteCodeData(Line, ROConstants.coordinatePointTypeStartingPos,
            ROConstants.coordinatePointTypeLength, Resources.MessageCoordinatePointType, LineNumber);
         // Codes 1 or 2 give a known point and codes 3 to 9 a new point; for example, code 5
         // becomes New. Any other code, such as 0, only raises a message and keeps the point type
         // passed to the constructor.
         if (ptCode == 1 || ptCode == 2) {
            PointType = PointType.Known;
         } else if (ptCode > 2 && ptCode < 10) {
            PointType = PointType.New;
         } else {
            OnInsertMessage(Resources.MessageUnexpectedCodeTypeforCoordinatePointType01, ptCode.ToString(), LineNumber.ToString());
         }
         eastCoordinate = ROTools.FetchDoubleCodeData(Line, ROConstants.eastCoordinateStartPos, ROConstants.eastCoordinateLength, Resources.MessageEastCoordinate, LineNumber);
         northCoordinate = ROTools.FetchDoubleCodeData(Line, ROConstants.northCoordinateStartPos, ROConstants.northCoordinateLength, Resources.MessageNorthCoordinate, LineNumber);
         // Elevation is read like east and north, but Check does not require it, so a coordinate
         // without a height is still inserted.
         elevationCoordinate = ROTools.FetchDoubleCodeData(Line, ROConstants.heightCoordinateStartPos, ROConstants.heightCoordinateLength, Resources.MessageHeightCoordinate, LineNumber);
         return true;
      }

      protected override bool Check() {
         // The instrument type is checked again for every line, because the constructor checks it
         // only on the line that opens the station.
         if (File.Plugin.SelectedInstrumentType != InstrumentType.Gpsctrlrover) {
            throw new ROFormatException(Resources.MessageInstrumentUnexpected);
         }
         if (Identifier == null) {
            throw new ROFormatException(Resources.ExceptionROFormatIdentifierNullForMeasurement0, LineNumber);
         }
         if (FieldCode == null) {
            throw new ROFormatException(Resources.ExceptionROFormatFieldcodeNull0, LineNumber);
         }
         // Missing east or north skips the line with a message instead of failing; that message
         // counts toward the plugin's limit of five messages.
         if (EastCoordinate == Constant.NullDouble || NorthCoordinate == Constant.NullDouble) {
            OnInsertMessage(Resources.MessageTransformationCoordinatesUnAcceptable0, LineNumber.ToString());
            return false;
         }
         return true;
      }
   }
}
