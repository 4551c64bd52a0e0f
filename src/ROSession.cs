namespace Autodesk.Map.IM.Modules.Survey.Import.RO
{
  using System.Collections.Generic;

  using Autodesk.Map.IM.Data;
  using Autodesk.Map.IM.Modules.Survey.Import.RO.Exceptions;
  using Autodesk.Map.IM.Modules.Survey.ImportAPI;

  /// <summary>
  /// A RO session consists of a queue of RO line.
  /// There must be one station line inside a session.
  /// </summary>
  internal class ROSession
  {
    /// <summary>
    /// Gets the station line of this session.
    /// </summary>
    /// <value>The station line.</value>
    internal ROStationLine StationLine
    {
      get { return stationLine; }
    }

    /// <summary>
    /// Fetches instrumentHeight etc.
    /// </summary>
    internal void FetchControlValues()
    {
      // The station line may be absent, so a session without one skips control values.
      if (this.stationLine != null)
      {
        this.stationLine.FetchControlValues(this.file.ControlCharsTable);
      }
    }

    /// <summary>
    /// Adds the specified line into the qeuque.
    /// There can be only one StationLine inside a session.
    /// </summary>
    /// <param name="roLine">RO line</param>
    /// <exception cref="ROFormatException"></exception>
    internal void Add(ROLine roLine)
    {
      if (roLine.IsStationLine)
      {
        if (stationLine != null)
        {
          // A second station line in one session is a format error; only the first is kept as
          // StationLine.
          throw new ROFormatException(Properties.Resources.ExceptionROFormatStationLineIsAlreadyInCurrentSession0, roLine.LineNumber);
        }
        stationLine = roLine as ROStationLine;
      }
      // Every line, including the station line, is queued so Import processes lines in file order.
      measures.Enqueue(roLine);
    }

    /// <summary>
    /// Queque of a session.
    /// </summary>
    Queue<ROLine> measures = new Queue<ROLine>();

    /// <summary>
    /// Station Line of a session.
    /// Can be null when tran file is not good enough.
    /// </summary>
    ROStationLine stationLine = null;

    /// <summary>
    /// File .
    /// </summary>
    ROFile file;

    /// <summary>
    /// Initializes a new instance of the <see cref="ROSession"/> class.
    /// </summary>
    /// <param name="file">parent file.</param>
    internal ROSession(ROFile file)
    {
      this.file = file;
    }

    /// <summary>
    /// Imports the code entries caught in this session.
    /// </summary>
    internal void Import()
    {
      // Lines are imported in queue order, so the station line inserts before the measures that
      // follow it and sets File.StationFID for them. Exceptions from Parse or Insert stop the
      // remaining lines of this session.
      foreach (ROLine roLine in measures)
      {
        if (roLine.Parse())
        {
          roLine.Insert();
        }
      }
    }
  }
}
