/*
 * Parses a control distance record naming a from point and a to point, each an identifier plus an
 * optional field code, and the distance measured between them, then passes it to the plugin.
 * ROFile keeps these lines out of the sessions and calls Parse and then Insert only after all
 * sessions are imported. A missing identifier stops the import with a format error. A missing
 * distance only raises a message, and the line is skipped.
 */
namespace Autodesk.Map.IM.Modules.Survey.Import.RO {
   using JetBrains.Annotations;
   using Properties;
   using ImportAPI;
   using Exceptions;

   /// <summary>
   /// -5 -> Startposition des von Identifier 
   /// -15 -> Startposition des zu Identifier 
   /// Structur:
   /// FelFrom zu  FelTy FelCode	RadSt	HA	DistMeasured	
   /// 5678 + 9012345678 + 5K ... 65432 ... 345678 ... 543212345678...
   /// SP3 standard lo 1234567ZE 54       78910       81.813          
   /// </summary>
   internal class ROControlDistanceLine : ROMeasureLine {
      string fromIdentifier = null;
      string fromFieldCode = null;
      double distance = Constant.NullDouble;

      internal ROControlDistanceLine([NotNull] string rawline, int lineNumber, ROFile file, PointType ptType)
         : base(rawline, lineNumber, file, ptType) {
      }

      #region Properties

      protected string FromIdentifier {
         get { return fromIdentifier; }
         set { fromIdentifier = value; }
      }

      protected string FromFieldCode {
         get { return fromFieldCode; }
         set { fromFieldCode = value; }
      }
      /// <summary>
      /// The to point uses the base class Identifier and FieldCode storage, so the inherited values
      /// describe the to point, not the from point.
      /// </summary>
      protected string ToIdentifier {
         get { return Identifier; }
         set { Identifier = value; }
      }

      protected string ToFieldCode {
         get { return FieldCode; }
         set { FieldCode = value; }
      }

      internal double Distance {
         get { return distance; }
      }

      #endregion

      #region Members

      public override void Insert() {
         if (!Check()) {
            return;
         }          // measurement is invalid
         // Failures reported by the plugin are rethrown as ROFormatException carrying this line
         // number, with the plugin's exception kept as the inner exception.
         try {
            File.Plugin.InsertControlDistance(FromIdentifier, FromFieldCode, ToIdentifier, ToFieldCode, Distance);
         } catch (ImportMeasurementException e) {
            throw new ROFormatException(string.Format(Resources.ExceptionROFormatUnsupportedDataValue, LineNumber), e);
         } catch (ImportInvalidDataException e) {
            throw new ROFormatException(string.Format(Resources.ExceptionROFormatUnsupportedDataValue, LineNumber), e);
         }
      }

      public override bool Parse() {
         FromIdentifier = ROTools.FetchStringCodeData(Line, ROConstants.controlDistanceFromIdentifierStartPos, ROConstants.identifierLength);
         // Empty results become null so Check can test for a missing value with one null
         // comparison; field codes may stay null and are passed to the plugin as null.
         if (string.IsNullOrEmpty(FromIdentifier)) FromIdentifier = null;
         ToIdentifier = ROTools.FetchStringCodeData(Line, ROConstants.controlDistanceToIdentifierStartPos, ROConstants.identifierLength);
         if (string.IsNullOrEmpty(ToIdentifier)) ToIdentifier = null;
         FromFieldCode = ROTools.FetchStringCodeData(Line, ROConstants.controlDistanceFromFieldCodeStartPos, ROConstants.measurementFieldCodeLength);
         if (string.IsNullOrEmpty(FromFieldCode)) FromFieldCode = null;
         ToFieldCode = ROTools.FetchStringCodeData(Line, ROConstants.controlDistanceToFieldCodeStartPos, ROConstants.measurementFieldCodeLength);
         if (string.IsNullOrEmpty(ToFieldCode)) ToFieldCode = null;
         distance = ROTools.FetchDoubleCodeData(Line, ROConstants.controlDistanceDistanceMeasuredStartPos,
             ROConstants.controlDistanceDistanceMeasuredLength, Resources.MessageControlDistance, LineNumber);
         // Always reports success; validation is left to Check, which Insert calls before writing
         // anything.
         return true;
      }

      protected override bool Check() {
         if (FromIdentifier == null) {
            throw new ROFormatException(Resources.ExceptionROFormatIdentifierNullForMeasurement0, LineNumber);
         }
         if (ToIdentifier == null) {
            throw new ROFormatException(Resources.ExceptionROFormatIdentifierNullForMeasurement0, LineNumber);
         }
         // A missing distance is not fatal, but the message goes to the plugin's InsertMessage,
         // which throws MessageException once more than five messages have been raised, so the
         // sixth such message ends the import.
         if (Distance == Constant.NullDouble) {
            OnInsertMessage(Resources.MessageDistanceValueNull0, LineNumber.ToString());
            return false;
         }
         return true;
      }
      #endregion
   }
}
