namespace Autodesk.Map.IM.Modules.Survey.Import.RO
{
   using JetBrains.Annotations;

   /// <summary>
   /// Base for one parsed line. Subclasses parse fixed columns in Parse and store the result in
   /// Insert.
   /// </summary>
   abstract class ROLine
   {
   int lineNumber;
   string rawLine;
   ROFile file;
   /// <summary>
   /// Set by subclasses, for example when a line creates a new station. ROFile uses it to start a
   /// new session.
   /// </summary>
   protected bool isStationLine = false;

   event InsertMessageDelegate InsertMessageEvent;

   #region Konstruktor
   protected ROLine([NotNull] string rawLine, int lineNumber, [NotNull] ROFile file)
   {
      this.rawLine = rawLine;
      this.lineNumber = lineNumber;
      this.file = file;
      // Every line subscribes to the plugin's InsertMessage, so all line messages share one
      // counter and can throw MessageException.
      InsertMessageEvent += File.Plugin.InsertMessage;
   }
   #endregion

   #region Properties

   /// <summary>
   /// The ROFile instance the line belongs to.
   /// </summary>
   public ROFile File { get { return file; } }


   /// <summary>
   /// Line number in the file.
   /// </summary>
   public int LineNumber
   {
      get { return lineNumber; }
   }

   /// <summary>
   /// Gets the raw line.
   /// </summary>
   /// <value>The line.</value>
   public string Line
   {
      get { return rawLine; }
   }

   /// <summary>
   /// True, if this line implies a validaded station measurement.
   /// </summary>
   public bool IsStationLine { get { return isStationLine; } }

   #endregion

   /// <summary>
   /// Raises the message event. With no subscriber the message is dropped silently.
   /// </summary>
   protected virtual void OnInsertMessage(string message, params string[] parameters)
   {
      if (InsertMessageEvent != null)
      {
         InsertMessageEvent(message, parameters);
      }
   }

   #region Abstract Members

   /// <summary>
   /// Parses and evaluate the measurement.
   /// Gets only true if the measurement is valid.
   /// </summary>
   public abstract bool Parse();

   /// <summary>
   /// Inserts the measurement.
   /// </summary>
   public abstract void Insert();

   #endregion
}
}
