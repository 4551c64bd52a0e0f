// Stand-in for the survey host's API: the connection to the survey database, kept in memory.
using System.Collections.Generic;
using Autodesk.Map.IM.Modules.Survey.ImportAPI;

namespace Autodesk.Map.IM.Data {
   /// <summary>
   /// Holds the rows an import inserts, in the order they came.
   /// </summary>
   public class TBConnection {
      public List<StationRow> Stations { get; } = new List<StationRow>();
      public List<MeasurementRow> Measurements { get; } = new List<MeasurementRow>();
      public List<CoordinateRow> Coordinates { get; } = new List<CoordinateRow>();
      public List<ControlDistanceRow> ControlDistances { get; } = new List<ControlDistanceRow>();
   }

   public record StationRow(long FID, string Identifier, string FieldCode, double InstrumentHeight,
      double Temperature, double Pressure, double Other);

   public record MeasurementRow(MeasureType MeasureType, long StationFID, string Identifier, string FieldCode,
      PointType PointType, double TargetHeight, double LengthOffset, double CrossOffset, double Distance,
      DistanceType DistanceType, double HorizontalAngle, double VerticalAngle, VAngleType VerticalAngleType,
      double HeightDifference);

   public record CoordinateRow(long StationFID, string Identifier, string FieldCode, PointType PointType,
      double East, double North, double Elevation);

   public record ControlDistanceRow(string FromIdentifier, string FromFieldCode, string ToIdentifier,
      string ToFieldCode, double Distance);
}
