/*
 * Two-letter control codes that ROFile uses as the keys of its control character table: instrument
 * and target height, length and cross offset, distance and vertical types, temperature and
 * pressure.
 */
namespace Autodesk.Map.IM.Modules.Survey.Import.RO {
   internal class ROControlStrings {
      internal readonly static string instrumentHeight = "ih";
      internal readonly static string targetHeight = "zh";
      internal readonly static string lengthOffset = "lv";
      internal readonly static string crossOffset = "qv";
      internal readonly static string distanceType = "dc";
      internal readonly static string verticalInfoType = "hc";
      internal readonly static string temperature = "te";
      internal readonly static string pressure = "dr";
   }
}
