/*
 * Abstract base for RO point lines that holds the identifier, field code and point type filled by
 * subclasses. It supplies a no-op Insert and a Parse that returns true, and requires each subclass
 * to provide Check.
 */
using Autodesk.Map.IM.Modules.Survey.ImportAPI;
using JetBrains.Annotations;

namespace Autodesk.Map.IM.Modules.Survey.Import.RO
{
    internal abstract class ROMeasureLine : ROLine
    {
        private string identifier = null;
        private string fieldCode = null;
        private PointType pointType;

        protected string Identifier
        {
            get { return identifier; }
            set { identifier = value; }
        }

        protected string FieldCode
        {
            get { return fieldCode; }
            set { fieldCode = value; }
        }

        protected PointType PointType
        {
            get { return pointType; }
            set { pointType = value; }
        }

        /// <summary>
        /// The point type is fixed at construction, so a subclass can pick identifier columns by it
        /// during Parse.
        /// </summary>
        protected ROMeasureLine([NotNull]string rawline, int lineNumber, ROFile file, PointType ptType)
            : base(rawline, lineNumber, file)
        {
            PointType = ptType;
        }

        /// <summary>
        /// Does nothing here; a subclass that needs a plugin insert overrides this.
        /// </summary>
        public override void Insert()
        {
        }

        /// <summary>
        /// Reports success without reading anything, so a subclass that does not override Parse
        /// leaves its values unset.
        /// </summary>
        public override bool Parse()
        {
            return true;
        }
        
        /// <summary>
        /// check this line whether has the valid value 
        /// </summary>
        /// <returns>true--success, false--has null value</returns>
        protected abstract bool Check();
    }
}
