/*
 * Drives the import of one RO file. It reads raw lines from the plugin, turns them into ROLine
 * objects through ROLineCreator, and groups measurement lines into sessions, each started by a
 * station line. Control distance lines are kept apart and inserted only after every session has
 * been imported, because they refer to points those sessions produce. The object also holds state
 * shared with its lines: the current station FID, the control character table, project info and
 * the flags for unsupported codes.
 */
using System.Collections.Generic;

namespace Autodesk.Map.IM.Modules.Survey.Import.RO {
   using ImportAPI;
   using Exceptions;
   using Properties;

   #region ROFile
   internal class ROFile {

      #region private member variables
      Dictionary<string, string> controlCharsTable = null;
      ROImportPlugIn roPlugin = null;
      /// <summary>
      /// Starts unset; ROCoordinateLine checks for this marker to decide whether it must insert a
      /// station and open a session.
      /// </summary>
      long stationFID = Constant.NullLong;
      bool isReadEnding = false;
      ROProjectInfo projectInfo = null;
      List<ROSession> sessions = new List<ROSession>();
      List<ROLine> singleMeasures = new List<ROLine>();
      #endregion

      internal ROFile(ROImportPlugIn plugin) {
         roPlugin = plugin;
         controlCharsTable = InitControlCharsTable();
         projectInfo = new ROProjectInfo(plugin.ImportPressureUnit, plugin.ImportTemperatureUnit);
         // Project info messages go to the plugin's InsertMessage and count toward its message
         // limit.
         projectInfo.InsertMessageEvent += plugin.InsertMessage;
      }

      #region properties

      internal ROProjectInfo ProjectInfo {
         get { return projectInfo; }
      }

      #region controlCharsTable
      internal Dictionary<string, string> ControlCharsTable {
         get {
            return controlCharsTable;
         }
         set {
            controlCharsTable = value;
         }
      }
      #endregion

      #region isReadEnding
      internal bool IsReadEnding {
         get {
            return isReadEnding;
         }

         set {
            isReadEnding = value;
         }
      }
      #endregion

      #region roPlugin
      internal ROImportPlugIn Plugin {
         get {
            return roPlugin;
         }
      }
      #endregion

      #region stationFID
      internal long StationFID {
         get {
            return stationFID;
         }
         set {
            stationFID = value;
         }
      }
      #endregion

      internal ROSession CurrentSession {
         get {
            // Sessions are appended in file order, so the last one is the session being filled;
            // the result is null before any station line.
            int i = sessions.Count;
            if (i > 0) {
               return sessions[i - 1];
            } else {
               return null;
            }
         }
      }

      /// <summary>
      /// Determines if the erroneous/unsupported control code 'ZG' is used in the file.
      /// </summary>
      internal bool IsZGControlCodeUsed { get; set; }
      /// <summary>
      /// Determines if the erroneous/unsupported control code 'ZR' is used in the file.
      /// </summary>
      internal bool IsZRControlCodeUsed { get; set; }
      /// <summary>
      /// Determines if the erroneous control code 'RV' is used in the file.
      /// </summary>
      internal bool IsRVControlCodeUsed { get; set; }
      /// <summary>
      /// Determines if the erroneous/unsupported control code 'DH' is used in the file.
      /// </summary>
      internal bool IsDHControlCodeUsed { get; set; }
      /// <summary>
      /// Determines if the erroneous/unsupported control code 'KP' is used in the file.
      /// </summary>
      internal bool IsKPControlCodeUsed { get; set; }

      #endregion

      #region private functions

      #region InitControlCharsTable
      Dictionary<string, string> InitControlCharsTable() {
         Dictionary<string, string> charsTable = new Dictionary<string, string>();
         // Kontrollzeichen, die im Header nicht aktiv sind, neu zu berechnen.
         charsTable.Add(ROControlStrings.instrumentHeight, null);
         charsTable.Add(ROControlStrings.distanceType, null);
         charsTable.Add(ROControlStrings.verticalInfoType, null);
         // Kontrollzeichen, die im Header aktiv sind, nur bei Änderung neu zu berechnen.
         charsTable.Add(ROControlStrings.targetHeight, null);
         charsTable.Add(ROControlStrings.lengthOffset, null);
         charsTable.Add(ROControlStrings.crossOffset, null);
         charsTable.Add(ROControlStrings.temperature, null);
         charsTable.Add(ROControlStrings.pressure, null);
         return charsTable;
      }
      #endregion

      #region Import
      internal virtual bool Import() {
        string line = null;
         ROLineCreator creator = new ROLineCreator(this);
        while ((line = roPlugin.ReadLine()) != null) {
               // The plugin's CurrentLine value becomes the line number used in this line's
               // messages and errors.
               ROLine roLine = creator.CreateROLine(line, Plugin.CurrentLine);
               if (roLine != null) {
                  // These are exact type comparisons: comment and control distance lines never
                  // join a session, and only these two exact classes are excluded.
                  if (roLine.GetType() != TypeCommentLine && roLine.GetType() != TypeControlDistanceLine) {
                     if (roLine.IsStationLine) {
                        ROSession s = new ROSession(this);
                        sessions.Add(s);
                     }
                     // A measurement that appears before any station line has no session to join,
                     // so the import stops with its line number.
                     if (sessions.Count == 0) {
                        throw new ROFormatException(Resources.ExceptionROFormatNoStationForCurrentMeasurement0, roLine.LineNumber);
                     }
                     sessions[sessions.Count - 1].Add(roLine);
                  }
                  if (roLine.GetType() == TypeControlDistanceLine) {
                     singleMeasures.Add(roLine);
                  }
               }

               // The flag is tested after the current line has been stored, so that line is kept
               // and no further lines are read.
               if (IsReadEnding) {
                  break;
               }
            }

            // Control values are fetched here only for the last session; there is none when the
            // file held no station line.
            if (CurrentSession != null) {
               CurrentSession.FetchControlValues();
            }

            // sessions are imported before the single control distances,
            // because single control distances refer from rover points which
            // are part of the session. Sessions than calculate the rover coordinates.
            foreach (ROSession session in sessions) {
               session.Import();
            }
            foreach (ROLine roLine in singleMeasures) {
               // Parse runs only at this point, after the sessions are imported, and lines whose
               // Parse returns false are not inserted.
               if (roLine.Parse()) {
                  roLine.Insert();
               }
            }

            SetNotSupportedInformationMessages();
            return true;
      }


      /// <summary>
      /// Each flag set while reading adds one message that names the code and NP. These messages go
      /// to AddErrorMessage directly, so, unlike InsertMessage, they do not count toward the
      /// message limit.
      /// </summary>
      void SetNotSupportedInformationMessages() {
         if (IsZGControlCodeUsed) roPlugin.AddErrorMessage(
            string.Format(Resources.ControlCodeIsNotSupportedButMeasureIsConvertedToNewPoint, "ZG", "NP"));

         if (IsZRControlCodeUsed) roPlugin.AddErrorMessage(
            string.Format(Resources.ControlCodeIsNotSupportedButMeasureIsConvertedToNewPoint, "ZR", "NP"));

         if (IsRVControlCodeUsed) roPlugin.AddErrorMessage(
            string.Format(Resources.ControlCodeIsNotSupportedButMeasureIsConvertedToNewPoint, "RV", "NP"));

         if (IsDHControlCodeUsed) roPlugin.AddErrorMessage(
            string.Format(Resources.ControlCodeIsNotSupportedButMeasureIsConvertedToNewPoint, "DH", "NP"));

         if (IsKPControlCodeUsed) roPlugin.AddErrorMessage(
            string.Format(Resources.ControlCodeIsNotSupportedButMeasureIsConvertedToNewPoint, "KP", "NP"));
      }

      #endregion
      #endregion
      static readonly System.Type TypeCommentLine = typeof(ROCommentLine);
      static readonly System.Type TypeControlDistanceLine = typeof(ROControlDistanceLine);
   }
   #endregion
}
