/*
 * Reads the project-info header block of an RO survey file one line at a time and keeps the fields
 * it finds: date and time, instrument, operator, project and mutation numbers, temperature and
 * pressure. The constructor builds a table of field keys and regular expressions. Each Parse call
 * tries every pattern still in that table against one line and stores the matched value. A field
 * is removed from the table once it matches, so each field is taken from the first line that
 * matches it. Parse problems do not throw; they are reported through InsertMessageEvent, and Parse
 * returns false only when an exception escapes the matching loop.
 */
namespace Autodesk.Map.IM.Modules.Survey.Import.RO
{
  using System;
  using System.Collections.Generic;
  using System.Text.RegularExpressions;

  using Autodesk.Map.IM.Data;
  using Autodesk.Map.IM.Modules.Survey.ImportAPI;
  using Autodesk.Map.IM.Modules.Survey.Import.RO.Exceptions;
  using Autodesk.Map.IM.Data.UnitSupport;
  using System.Globalization;



  /// <summary>
  /// Project Info parse and import (RO format only)
  /// </summary>
  /// <example>
  /// <code>
  /// 1==================================================
  /// = Projektname: Example Project
  /// ===================================================
  /// = Instrument: 118302   Beobachter: 100
  /// ===================================================
  /// = Projekt-Nr: 15756803   GEO-Profil: DEFAULT
  /// = Mut.-Nr.: 5695   27.09.06   09:15
  /// ===================================================
  /// </code>
  /// </example>
  internal class ROProjectInfo
  {
    DateTime        dateTime;
    string          fieldOperator;
    string          instrument;
    int             projectNum;
    int             mutationNum;
    MeasuringUnit   pressureUnit;
    MeasuringUnit   temperatureUnit;
    /// <summary>
    /// Temperature and pressure start as Constant.NullDouble, so they stay null when no header line
    /// carries them.
    /// </summary>
    double          temperature = Constant.NullDouble;
    double          pressure = Constant.NullDouble;

    /// <summary>
    /// Holds the patterns not yet matched. It shrinks as Parse finds fields, and it is rebuilt for
    /// each new instance.
    /// </summary>
    Dictionary<string, string> regexPatternsTable = null;

    /// <summary>
    /// The dots are escaped, so only a date such as 27.09.06 matches; the two-digit year is read
    /// with the de-CH culture in Parse.
    /// </summary>
    private static readonly string dateRegexPattern           = @"\d{2}\.\d{2}\.\d{2}";                         // e.g. 27.09.06
    private static readonly string timeRegexPattern           = @"\d{2}:\d{2}";                                 // e.g. 09:23
    private static readonly string operatorRegexPattern       = @"Beobachter:\s+(\d+)\s*";                      // e.g. 10
    private static readonly string instrumentRegexPattern     = @"Instrument:\s+(\d+)\s*";                      // e.g. 1
    private static readonly string projectNumberRegexPattern  = @"Projekt-Nr:\s+(\d+)\s*";                      // e.g. 15756803
    private static readonly string mutationNumberRegexPattern = @"Mut.-Nr.:\s+(\d+)\s*";                    
    /// <summary>
    /// The sign is a space, '+' or '-'.
    /// </summary>
    private static readonly string temperatureRegexPattern    = @"Temperatur\s*([ +\-]\d{1,2})";                // e.g. 27, -5
    private static readonly string pressureRegexPattern       = @"Druck\s*([ +\-]\d{1,4})";                     // e.g. 650, -890

    /// <summary>
    /// The keys of the pattern table. Apart from DATE and TIME, each key is also the label Parse
    /// looks for with Contains when its pattern does not match.
    /// </summary>
    private const string DATE           = "DATE";
    private const string TIME           = "TIME";
    private const string INSTRUMENT     = "Instrument";
    private const string OPERATOR       = "Beobachter";
    private const string PROJECTNUM     = "Projekt-Nr";
    private const string TEMPERATURE    = "Temperatur";
    private const string PRESSURE       = "Druck";
    private const string MUTATIONNUM    = "Mut.-Nr.";

    private Dictionary<string, string> InitRegexPatternTable()
    {
      Dictionary<string, string> regexPatternTable = new Dictionary<string, string>();
     
      regexPatternTable.Add(DATE,        dateRegexPattern);
      regexPatternTable.Add(TIME,        timeRegexPattern);
      regexPatternTable.Add(OPERATOR,    operatorRegexPattern);
      regexPatternTable.Add(INSTRUMENT,  instrumentRegexPattern);
      regexPatternTable.Add(PROJECTNUM,  projectNumberRegexPattern);
      regexPatternTable.Add(MUTATIONNUM, mutationNumberRegexPattern);
      regexPatternTable.Add(TEMPERATURE, temperatureRegexPattern);
      regexPatternTable.Add(PRESSURE,    pressureRegexPattern);
      
      return regexPatternTable;
    }

    internal event InsertMessageDelegate InsertMessageEvent;

    /// <summary>
    /// Messages are only delivered if a handler is subscribed; with no subscriber they are dropped.
    /// </summary>
    protected virtual void OnInsertMessage(string message, params string[] parameters)
    {
      if (InsertMessageEvent != null)
      {
        InsertMessageEvent(message, parameters);
      }
    }
     

    /// <summary>
    /// Dateretime of MeasurePoint of measurement
    /// </summary>
    internal DateTime DateTime
    {
      // Stays DateTime.MinValue until a date line is parsed; a parsed time is added on top of the
      // date.
      get { return dateTime; }
    }

    /// <summary>
    /// Instrument Height of the Instrument used for measurement
    /// </summary>
    internal string Instrument
    {
      get { return instrument; }
    }

    /// <summary>
    /// Name of Operator for the measurement
    /// </summary>
    internal string Operator
    {
      get { return fieldOperator; }
    }

    /// <summary>
    /// ProjectNum 
    /// </summary>
    internal int ProjectNum
    {
      get { return projectNum; }
    }

    /// <summary>
    /// Temperature of current Field
    /// </summary>
    internal double Temperature
    {
      get { return temperature; }
    }


    /// <summary>
    /// Prssure of current field
    /// </summary>
    internal double Pressure
    {
      // Already converted to the pressure unit given to the constructor.
      get { return pressure; }
    }

    /// <summary>
    /// Mutation number
    /// </summary>
    internal int MutationNumber 
    {
      get { return mutationNum; }
    }
 

    /// <summary>
    /// initialize a ProjectInfo block
    /// </summary>
    /// <param name="pressureUnit">The pressure unit.</param>
    /// <param name="temperatureUnit">The temperature unit.</param>
    internal ROProjectInfo(MeasuringUnit pressureUnit, MeasuringUnit temperatureUnit)
    {
      this.regexPatternsTable = InitRegexPatternTable();
      this.pressureUnit = pressureUnit;
      this.temperatureUnit = temperatureUnit;
    }


    /// <summary>
    /// Parses the specified line.
    /// </summary>
    /// <param name="line">The line.</param>
    /// <param name="lineNumber"></param>
    /// <returns></returns>
    /// <exception cref="ROLineException"></exception>
    /// <exception cref="ROFormatException"></exception>
    internal virtual bool Parse(string line, int lineNumber)
    {
      // Any exception from the loop is reported with the line number and makes Parse return false.
      // A line that matches nothing still returns true.
      try
      {
        // Iterates a copy because matched keys are removed from regexPatternsTable inside the
        // loop, and removing from the dictionary being enumerated would throw.
        foreach (KeyValuePair<string, string> kvp in new Dictionary<string, string>(this.regexPatternsTable))
        {
          Regex projInfoRegex = new Regex(kvp.Value, RegexOptions.IgnoreCase);

          Match m = projInfoRegex.Match(line);
          if (m.Success)
          {
            int count = m.Groups.Count;
            // The date and time patterns have no capture group, so the last group is group 0, the
            // whole match. The other patterns have one group, so group 1 holds only the digits.
            // For example, "Instrument: 118302" yields "118302".
            string ctrVal = m.Groups[count - 1].Value;  //get the value of the last capture group                                                  

            switch (kvp.Key)
            {
              case TEMPERATURE:
                // Given "Temperatur 27", the pattern captures " 27" with a space as the sign.
                // NumberStyles.Float accepts the leading white space and sign, so the result is
                // 27.
                if (!double.TryParse(ctrVal, NumberStyles.Float, CultureInfo.InvariantCulture, out temperature))
                {
                  //can't seem to reliably fetch the temperature, so we give a warning message 
                  this.OnInsertMessage(Properties.Resources.MessageErrorParseProjectInfoTemperature0, lineNumber.ToString());
                }
                break;
              case PRESSURE:
                if (!double.TryParse(ctrVal, NumberStyles.Float, CultureInfo.InvariantCulture, out pressure))
                {
                  //can't seem to reliably fetch the pressure, so we give a warning message 
                  this.OnInsertMessage(Properties.Resources.MessageErrorParseProjectInfoPressure0, lineNumber.ToString());
                }
                if (pressure != Constant.NullDouble)
                {
                  // The value is divided by 1000 and treated as MMHg before conversion, e.g. a
                  // captured 720 becomes 0.72 MMHg and is then converted to pressureUnit.
                  pressure = Conversion.FromUnitToUnit(pressure / 1000, MeasuringUnit.MMHg, pressureUnit);
                }
                break;
              case DATE:
                // On success this replaces dateTime with the date at midnight, so a time added
                // before this point would be lost.
                if (!System.DateTime.TryParse(ctrVal,  new CultureInfo("de-CH"), DateTimeStyles.None, out dateTime))
                {
                  this.OnInsertMessage(Properties.Resources.MessageErrorParseProjectInfoDate0, lineNumber.ToString());
                }
                break;
              case TIME:
                TimeSpan timeSpan;
  
                if (!TimeSpan.TryParse(ctrVal, out timeSpan))
                {
                  this.OnInsertMessage(Properties.Resources.MessageErrorParseProjectInfoTimeSpan0, lineNumber.ToString());
                }
                else
                {
                  // Adds the time of day to the current dateTime. For "27.09.06" followed by
                  // "09:15", the result is 27.09.2006 09:15.
                  dateTime = dateTime.Add(TimeSpan.Parse(ctrVal));
                }
                break;
              case INSTRUMENT:
                // Instrument and operator are kept as the digit strings without conversion.
                instrument = ctrVal;
                break;
              case OPERATOR:
                fieldOperator = ctrVal;
                break;
              case PROJECTNUM:
                if (!int.TryParse(ctrVal, NumberStyles.Integer, CultureInfo.InvariantCulture, out projectNum))
                {
                  this.OnInsertMessage(Properties.Resources.MessageErrorParseProjectInfoProjectNumber0, lineNumber.ToString());
                }
                break;
              case MUTATIONNUM:
                if (!int.TryParse(ctrVal, NumberStyles.Integer, CultureInfo.InvariantCulture, out mutationNum))
                {
                  this.OnInsertMessage(Properties.Resources.MessageErrorParseProjectInfoMutationNumber0, lineNumber.ToString());
                }
                break;
              default:
                break;
            }

            // Removing the key means that later lines with the same label are ignored, so the
            // first match is kept.
            this.regexPatternsTable.Remove(kvp.Key);
          }
          else
          {
            // Contains is case-sensitive, unlike the regex. A line such as "Projekt-Nr:" with no
            // digits after it fails the pattern but contains the label, so it produces a format
            // warning for that key.
            if (line.Contains(kvp.Key))
            {
              this.OnInsertMessage(Properties.Resources.MessageLineHasInvalidFormatOfProjectInfo01 , lineNumber.ToString(), kvp.Key);
            }
          }
        }
      }
      catch (Exception e)
      {
        this.OnInsertMessage(Properties.Resources.MessageProjectInfoIsParsedByRegex01, lineNumber.ToString(), e.Message);
        return false;        
      }
      return true;
    }
  }
}
