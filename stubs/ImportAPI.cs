// Stand-in for the survey host's API: the constants, types and exceptions of its survey import API.
namespace Autodesk.Map.IM.Modules.Survey.ImportAPI {
   /// <summary>
   /// Sentinels for missing values; each equals itself.
   /// </summary>
   public static class Constant {
      public const double NullDouble = double.MaxValue;
      public const long NullLong = long.MinValue;
      public const int NullInt = int.MinValue;
   }

   public enum InstrumentType { Tachyeometer, Rotation, Gpsctrlrover }

   public enum PointType { BasePoint, NewPoint, Known, New }

   public enum MeasureType { Type1, Type2 }

   public enum DistanceType { Unknown, Tachy_Laser, Tape }

   public enum VAngleType { ZenithAngle }

   /// <summary>
   /// Ends an import; the host shows its message.
   /// </summary>
   public class SurveyImportException : System.Exception {
      public SurveyImportException(string message) : base(message) { }
   }

   /// <summary>
   /// A measurement or coordinate refers to a station that was not inserted.
   /// </summary>
   public class ImportMeasurementException : System.Exception {
      public ImportMeasurementException(string message) : base(message) { }
   }

   /// <summary>
   /// A control distance refers to a point that was not imported.
   /// </summary>
   public class ImportInvalidDataException : System.Exception {
      public ImportInvalidDataException(string message) : base(message) { }
   }
}
