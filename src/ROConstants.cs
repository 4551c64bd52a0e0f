/*
 * Holds the fixed column positions and widths used to cut fields out of RO lines; each field is
 * read by start position and length, so it ends at start plus length minus one.
 */
using Autodesk.Map.IM.Modules.Survey.ImportAPI;

namespace Autodesk.Map.IM.Modules.Survey.Import.RO {
   internal class ROConstants {

      /// <summary>
      /// Matches the end of the last station field: vertical info starts at 64 with width 8, and 64
      /// + 8 = 72.
      /// </summary>
      internal readonly static int measureLineLength = 72;

      #region Stellen fuer Basisinformationen
      internal readonly static int basePointIdentifierStartPos = 5;
      internal readonly static int newPointIdentifierStartPos = 15;
      /// <summary>
      /// Both identifiers use this width, so the first spans 5 to 13 and the second 15 to 23,
      /// ending before the field code at 25.
      /// </summary>
      internal readonly static int identifierLength = 9;
      #region Stellen im Basisdatensatz
      internal readonly static int fieldCodeStartPos = 25;
      internal readonly static int measurementFieldCodeLength = 5;
      /// <summary>
      /// Coordinate lines read a 3-column field code (25 to 27) that stays clear of the point type
      /// digit at 29, which a 5-column code would cover.
      /// </summary>
      internal readonly static int coordinateFieldCodeLength = 3;
      #endregion
      #region Stellen im Basisdatensatz --> Standpunkt mit Koordinate (SP)
      internal readonly static int coordinatePointTypeStartingPos = 29;
      internal readonly static int coordinatePointTypeLength = 1;
      internal readonly static int eastCoordinateStartPos = 31;
      internal readonly static int eastCoordinateLength = 11;
      internal readonly static int northCoordinateStartPos = 43;
      internal readonly static int northCoordinateLength = 11;
      internal readonly static int heightCoordinateStartPos = 64;
      internal readonly static int heightCoordinateLength = 8;
      #endregion
      #region Stellen im Basisdatensatz --> Standpunkt (ST)
      internal readonly static int horizontalAngleStartPos = 55;
      internal readonly static int horizontalAngleLength = 8;
      internal readonly static int distanceStartPos = 45;
      internal readonly static int distanceLength = 9;
      internal readonly static int verticalInfoStartPos = 64;
      internal readonly static int verticalInfoLength = 8;
      #endregion
      #region Control distance
      internal readonly static int controlDistanceFromIdentifierStartPos = 5;
      internal readonly static int controlDistanceFromFieldCodeStartPos = 55;
      internal readonly static int controlDistanceToIdentifierStartPos = 15;
      internal readonly static int controlDistanceToFieldCodeStartPos = 61;
      /// <summary>
      /// The measured control distance spans 43 to 53 and ends before the from field code at 55.
      /// </summary>
      internal readonly static int controlDistanceDistanceMeasuredStartPos = 43;
      internal readonly static int controlDistanceDistanceMeasuredLength = 11;
      #endregion
      #endregion
   }
}
