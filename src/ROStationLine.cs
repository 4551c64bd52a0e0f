namespace Autodesk.Map.IM.Modules.Survey.Import.RO
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;

  using Autodesk.Map.IM.Modules.Survey.ImportAPI;
  using Autodesk.Map.IM.Modules.Survey.Import.RO.Exceptions;
  using Autodesk.Map.IM.Data.UnitSupport;


  /// <summary>
  /// Station line in ro file
  /// </summary>
  internal class ROStationLine : ROMeasureLine
  {
    /// <summary>
    /// Gets the height of the instrument.
    /// </summary>
    /// <value>The height of the instrument.</value>
    public double InstrumentHeight
    {
      get { return instrumentHeight; }
    }

    /// <summary>
    /// Gets the pressure.
    /// </summary>
    /// <value>The pressure.</value>
    public double Pressure
    {
      get { return pressure; }
    }

    /// <summary>
    /// Gets the temperature.
    /// </summary>
    /// <value>The temperature.</value>
    public double Temperature
    {
      get { return temperature; }
    }
    double instrumentHeight = Constant.NullDouble;
    double pressure = Constant.NullDouble;
    double temperature = Constant.NullDouble;

    /// <summary>
    /// Initializes a new instance of the <see cref="ROStationLine"/> class.
    /// </summary>
    /// <param name="rawline">The raw line.</param>
    /// <param name="lineNumber">line number of this ro file line</param>
    /// <param name="file">The file.</param>
    /// <param name="ptType">Type of the pt.</param>
    internal ROStationLine(string rawline, int lineNumber, ROFile file, PointType ptType)
      : base(rawline, lineNumber, file, ptType)
    {
      this.isStationLine = true;
      // Only the instrument types whose measurements a station carries (tachymeter and levelling)
      // are accepted; any other selected type makes constructing a station line fail.
      if (File.Plugin.SelectedInstrumentType != InstrumentType.Tachyeometer && File.Plugin.SelectedInstrumentType != InstrumentType.Rotation)
      {
        throw new ROFormatException(Properties.Resources.MessageInstrumentUnexpected);
      }
    }

    /// <summary>
    /// Checks the FID.
    /// </summary>
    /// <param name="fid">The fid.</param>
    /// <returns></returns>
    /// <exception cref="ROFormatException">an exception contains messaeg</exception>
    private bool CheckFID(long fid)
    {
      if (fid == Constant.NullLong)
      {
        throw new ROFormatException(Properties.Resources.ExceptionNullFID0, this.LineNumber);
      }
      return true;
    }

    /// <summary>
    /// Fetches the control values.
    /// </summary>
    /// <param name="controlCharsTable">The control chars table.</param>
    internal void FetchControlValues(Dictionary<string, string> controlCharsTable)
    {
      // Reads File.ControlCharsTable, not the controlCharsTable argument. The indexer throws
      // KeyNotFoundException if the key was never added.
      if (this.File.ControlCharsTable[ROControlStrings.instrumentHeight] != null)
      {
        if (!double.TryParse(this.File.ControlCharsTable[ROControlStrings.instrumentHeight], NumberStyles.Float, CultureInfo.InvariantCulture, out instrumentHeight))
        {
          instrumentHeight = Constant.NullDouble;
          this.OnInsertMessage(Properties.Resources.MessageCannotFetchInstrumentHeightForCurrentLine0, LineNumber.ToString());
          // A bad instrument height stops reading, so temperature and pressure stay
          // Constant.NullDouble.
          return;
        }
        // A height of exactly 0.001 is treated as "no height" and stored as Constant.NullDouble.
        if (instrumentHeight == 0.001)
          instrumentHeight = Constant.NullDouble;
      }

      if (this.File.ControlCharsTable[ROControlStrings.temperature] != null)
      {
        // On failure temperature is set back to Constant.NullDouble.
        if (!double.TryParse(this.File.ControlCharsTable[ROControlStrings.temperature], NumberStyles.Float, CultureInfo.InvariantCulture, out temperature))
        {
          temperature = Constant.NullDouble;
          this.OnInsertMessage(Properties.Resources.MessageNoTemperatureInfoForStationLine0, LineNumber.ToString());
        }
      }

      if (this.File.ControlCharsTable[ROControlStrings.pressure] != null)
      {
        if (!double.TryParse(this.File.ControlCharsTable[ROControlStrings.pressure], NumberStyles.Float, CultureInfo.InvariantCulture, out pressure))
        {
          pressure = Constant.NullDouble;
          this.OnInsertMessage(Properties.Resources.MessageNoPressureInfoForStationLine0, LineNumber.ToString());
        }
        // A failed parse leaves the null value, so conversion is skipped. The value is divided by
        // 1000 and converted from MMHg to the import unit, as in ROProjectInfo, e.g. 720 becomes
        // 0.72 MMHg before conversion.
        if (pressure != Constant.NullDouble)
        {
          pressure = Conversion.FromUnitToUnit(pressure / 1000, MeasuringUnit.MMHg, this.File.Plugin.ImportPressureUnit);
        }
      }
    }

    /// <summary>
    /// Inserts this instance.
    /// </summary>
    /// <exception cref="ROFormatException">invalid station line found</exception>
    public override void Insert()
    {
      // Check throws rather than returning false, so the return is never reached with the shown
      // Check.
      if (!Check())
        return;

      try
      {
        // The new station FID is stored on the file so later lines of the file can refer to this
        // station.
        File.StationFID = File.Plugin.InsertStation(
          Identifier,
          FieldCode,
          InstrumentHeight,
          Temperature,
          Pressure,
          Constant.NullDouble);
      }
      catch (ImportMeasurementException ime)
      {
        throw new ROFormatException(
          String.Format(Properties.Resources.ExceptionROFormatUnsupportedDataValue, LineNumber), ime);
      }
      catch (ImportInvalidDataException iide)
      {
        throw new ROFormatException(
          String.Format(Properties.Resources.ExceptionROUnsupportedDataValue0, LineNumber), iide);
      }
      // Raises ROFormatException when the plugin returned Constant.NullLong as the FID.
      CheckFID(File.StationFID);
    }

    /// <summary>
    /// Parses the StationLine string.
    /// </summary>
    /// <returns></returns>
    /// <exception cref="ROFormatException">invalid FID</exception>
    public override bool Parse()
    {
      // Fetch pointIdentifier
      Identifier = ROTools.FetchStringCodeData(Line, ROConstants.basePointIdentifierStartPos, ROConstants.identifierLength);
      // FetchStringCodeData returns an empty string for a blank or all-zero field; null marks it
      // missing so Check can reject it.
      if (String.IsNullOrEmpty(Identifier)) Identifier = null;
      
      // Fetch Field Code
      FieldCode = ROTools.FetchStringCodeData(Line, ROConstants.fieldCodeStartPos, ROConstants.measurementFieldCodeLength);
      if (string.IsNullOrEmpty(FieldCode))
      {
        FieldCode = null;
      }

      return true;
    }

    /// <summary>
    /// Checks this instance.
    /// </summary>
    /// <returns></returns>
    /// <exception cref="ROFormatException"></exception>
    protected override bool Check()
    {
      if (FieldCode == null)
      {
        throw new ROFormatException(Properties.Resources.MessageStationFieldCodeIsEmpty0, LineNumber);
      }
      if (Identifier == null)
      {
        throw new ROFormatException(Properties.Resources.ExceptionROFormatIdentifierNullForStation0, LineNumber);
      }
      return true;
    }
  }
}
