// Stand-in for the survey host's API: the unit support, with only the units the plug-in uses.
using System;

namespace Autodesk.Map.IM.Data.UnitSupport {
   /// <summary>
   /// Units by the host's numbers; the angle units are the ones ROMeasurementLine checks ranges for.
   /// </summary>
   public enum MeasuringUnit {
      Degree = 3001,
      Gon = 3003,
      Radian = 3005,
      MMHg = 4001,
      Hectopascal = 4002,
      Celsius = 5001
   }

   public static class Conversion {
      /// <summary>
      /// Hectopascal in one millimetre of mercury.
      /// </summary>
      const double hectopascalPerMMHg = 1.33322387415;

      /// <summary>
      /// Converts a value between two units; pressure converts between MMHg and hectopascal.
      /// </summary>
      public static double FromUnitToUnit(double value, MeasuringUnit fromUnit, MeasuringUnit toUnit) {
         if (fromUnit == toUnit) {
            return value;
         }
         if (fromUnit == MeasuringUnit.MMHg && toUnit == MeasuringUnit.Hectopascal) {
            return value * hectopascalPerMMHg;
         }
         if (fromUnit == MeasuringUnit.Hectopascal && toUnit == MeasuringUnit.MMHg) {
            return value / hectopascalPerMMHg;
         }
         throw new NotSupportedException(string.Format("No conversion from {0} to {1}", fromUnit, toUnit));
      }
   }
}
