using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Modules.Survey.Import.RO
{
    /// <summary>
    /// A delegate that will be used to insert message.
    /// </summary>
    /// <param name="message">Message text</param>
    /// <param name="parameters">Parameters of the message</param>
    internal delegate void InsertMessageDelegate(string message, params string[] parameters);

    /// <summary>
    /// The kind of vertical measurement a record holds.
    /// </summary>
    internal enum VerticalInfoType
    {
        /// <summary>
        /// Listed first so it is the value 0 and the default for any field or record not yet
        /// assigned a type.
        /// </summary>
        UnSupported,
        Zenith,
        HeightDifference
    }
}
