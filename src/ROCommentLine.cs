/*
 * Represents a line that carries no measurement: parsing always succeeds and inserting writes
 * nothing, so such lines add no data.
 */
namespace Autodesk.Map.IM.Modules.Survey.Import.RO {
   internal class ROCommentLine : ROLine {
      internal ROCommentLine(string rawline, int lineNumber, ROFile file)
         : base(rawline, lineNumber, file) {
      }
      public override void Insert() {
         // do nothing
      }
      public override bool Parse() {
         return true;
      }
   }
}
