using Autodesk.Map.IM.Exception;
using System;

namespace Autodesk.Map.IM.Modules.Survey.Import.RO.Exceptions
{
  /// <summary>
  /// RO import exception. All exception inherited from this class could show to users
  /// </summary>
  public abstract  class ROImportException : IndustryModelException
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ROImportException"/> class.
    /// </summary>
    public ROImportException() : base() {}

    /// <summary>
    /// Initializes a new instance of the <see cref="ROImportException"/> class.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="innerException">The inner exception.</param>
    public ROImportException(string message, System.Exception innerException) : base(message, innerException) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="ROImportException"/> class.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="innerException">The inner exception.</param>
    /// <param name="parameters">The parameters.</param>
    public ROImportException(string message, System.Exception innerException, params string[] parameters) : base(message, innerException, parameters) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="ROImportException"/> class.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="parameters">The parameters.</param>
    public ROImportException(string message, params string[] parameters) : base(message, parameters) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="ROImportException"/> class.
    /// </summary>
    /// <param name="message">The message.</param>
    public ROImportException(string message) : base(message) { }
  }

  /// <summary>
  /// The number of messages went beyond the threshold
  /// </summary>
  public class MessageException : ROImportException
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="MessageException"/> class.
    /// </summary>
    public MessageException() : base(Properties.Resources.ExceptionMessagesBeyondThreshold){}

    /// <summary>
    /// Initializes a new instance of the <see cref="MessageException"/> class.
    /// </summary>
    /// <param name="threshold">The threshold.</param>
    public MessageException(long threshold) : base(Properties.Resources.ExceptionMessagesBeyondThreshold0, threshold.ToString()) { }   
  }

  /// <summary>
  /// An RO format exception is a specific RO line exception.
  /// The default parameter is the error line number.
  /// </summary>
  public class ROFormatException : ROImportException
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ROFormatException"/> class.
    /// </summary>
    public ROFormatException() : base(Properties.Resources.ExceptionROFormatUnexpected) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="ROFormatException"/> class.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="errorLine">The error line.</param>
    public ROFormatException(string message, int errorLine) : base(message, errorLine.ToString()) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="ROFormatException"/> class.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="parameters">The parameters.</param>
    public ROFormatException(string message, params string[] parameters)
      : base(message, parameters) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="ROFormatException"/> class.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="word">The word.</param>
    /// <param name="line">The line.</param>
    /// <param name="position">The position.</param>
    public ROFormatException(string message, string word, int line, int position)
      : base(message, word, line.ToString(), position.ToString()) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="ROFormatException"/> class.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="word">The word.</param>
    /// <param name="line">The line.</param>
    /// <param name="position">The position.</param>
    /// <param name="endPosition">The end position.</param>
    public ROFormatException(string message, string word, int line, int position, int endPosition)
      : base(message, word, line.ToString(), position.ToString(), endPosition.ToString()) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="ROFormatException"/> class.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="innerException">The inner exception.</param>
    public ROFormatException(string message, System.Exception innerException)
      : base(message, innerException) { }
  }
  /// <summary>
  /// Exception occured that is not caused by invalid RO format
  /// </summary>
  public class ROLineException : ROImportException
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ROLineException"/> class.
    /// </summary>
    public ROLineException() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="ROLineException"/> class.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="errorLine">The error line.</param>
    public ROLineException(string message, int errorLine) : base(message, errorLine.ToString()) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="ROLineException"/> class.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="parameters">The parameters.</param>
    public ROLineException(string message, params string[] parameters) : base(message, parameters) { }
    
    /// <summary>
    /// Initializes a new instance of the <see cref="ROLineException"/> class.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="code">The code.</param>
    /// <param name="line">The line.</param>
    public ROLineException(string message, string code, int line) : base(message, code, line.ToString()) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="ROLineException"/> class.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="errorLine">The error line.</param>
    /// <param name="innerException">The inner exception.</param>
    public ROLineException(string message, int errorLine, System.Exception innerException) : base(message, innerException, errorLine.ToString()) { }
  }
}
