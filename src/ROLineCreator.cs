/*
 * Turns each raw line of an RO file into a typed line object and keeps the file's running table of
 * control values current. CreateROLine first handles comment, end-marker, header and wrong-length
 * lines. For a line of measurement length it reads the code from the first three columns and
 * clears the table entries that this code makes stale. It then copies the control tokens found on
 * the line into the shared table and blanks them out. The blanked line goes to the matching line
 * class. ROMeasurementLine reads the table in its constructor, so both table steps must finish
 * before any line object is built.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Autodesk.Map.IM.Modules.Survey.Import.RO.Properties;
using Autodesk.Map.IM.Modules.Survey.Import.RO.Exceptions;
using Autodesk.Map.IM.Modules.Survey.ImportAPI;

namespace Autodesk.Map.IM.Modules.Survey.Import.RO
{
    /// <summary>
    /// Its only instance state is the file. The control table, flags, project info and messages it
    /// touches all belong to that ROFile, so one creator serves one file.
    /// </summary>
    class ROLineCreator
    {
        // Defines the group index of matches, sometimes includes other control characters
        // and make the group index larger than 1
        private static readonly string ihRegexPattern = @"[ !:]ih\s*:?\s*([\-\+]?\d{1,3}(\.\d{0,3})?|[\-\+]?\.\d{1,3})[ !:]";
        /// <summary>
        /// Each value pattern, this one and the ih one above alike, needs a space, '!' or ':' on
        /// both sides of the two-letter code. It allows blanks and one optional colon after the
        /// code, then captures a signed value with up to three integer and three decimal digits, or
        /// a bare decimal such as '.5'. For example ' zh:1.560 ' captures '1.560' in group 1, while
        /// group 0 spans the whole token including both delimiters.
        /// </summary>
        private static readonly string zhRegexPattern = @"[ !:]zh\s*:?\s*([\-\+]?\d{1,3}(\.\d{0,3})?|[\-\+]?\.\d{1,3})[ !:]";
        private static readonly string lvRegexPattern = @"[ !:]lv\s*:?\s*([\-\+]?\d{1,3}(\.\d{0,3})?|[\-\+]?\.\d{1,3})[ !:]";
        private static readonly string qvRegexPattern = @"[ !:]qv\s*:?\s*([\-\+]?\d{1,3}(\.\d{0,3})?|[\-\+]?\.\d{1,3})[ !:]";
        /// <summary>
        /// dc and hc take exactly one digit: ' hc2 ' captures '2', but ' hc22 ' fails, because the
        /// character after the first digit must be a delimiter.
        /// </summary>
        private static readonly string dcRegexPattern = @"[ !:]dc\s*:?\s*(\d)[ !:]";
        private static readonly string hcRegexPattern = @"[ !:]hc\s*:?\s*(\d)[ !:]";
        private static readonly string teRegexPattern = @"[ !:]te\s*:?\s*([\-\+]?\d{1,3}(\.\d{0,3})?|[\-\+]?\.\d{1,3})[ !:]";
        /// <summary>
        /// dr allows four integer digits where the others allow three, so ' dr:1013.2 ' matches.
        /// </summary>
        private static readonly string drRegexPattern = @"[ !:]dr\s*:?\s*([\-\+]?\d{1,4}(\.\d{0,3})?|[\-\+]?\.\d{1,3})[ !:]";
        /// <summary>
        /// Group 1 is the whole alternation, that is, the full value. Group 2 would hold only the
        /// decimal part.
        /// </summary>
        private static readonly int regexGroupIndex = 1;

        private ROFile file; //ro file
        private const string station = "ST";
        private const string freestation = "FS";
        private const string connectingPoint1 = "AP";
        private const string connectingPoint2 = "A2";
        private const string newPoint1 = "NP";
        private const string newPoint2 = "N2";
        private const string coordinates = "K";
        private const string CONTROLDISTANCE = "KO";
        private const string newPointBackStraight = "ZG";
        private const string newPointBackRadius = "ZR";
        private const string newPointForwardIntersection = "RV";
        private const string newPointUpStation = "DH";
        private const string newPointSewer = "KP";
        /// <summary>
        /// Maps each table key that receives a value to the pattern that finds it.
        /// ParseControlCharacters walks this map for every measurement line, so a new control code
        /// needs an entry here.
        /// </summary>
        private static Dictionary<string, string> nameToRegexPattern = InitNameToRegexPattern();//key: the name, which is used to set the value in control table.

        private static Dictionary<string, string> InitNameToRegexPattern()
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add(ROControlStrings.instrumentHeight, ihRegexPattern);
            dic.Add(ROControlStrings.targetHeight, zhRegexPattern);
            dic.Add(ROControlStrings.lengthOffset, lvRegexPattern);
            dic.Add(ROControlStrings.crossOffset, qvRegexPattern);
            dic.Add(ROControlStrings.distanceType, dcRegexPattern);
            dic.Add(ROControlStrings.verticalInfoType, hcRegexPattern);
            dic.Add(ROControlStrings.temperature, teRegexPattern);
            dic.Add(ROControlStrings.pressure, drRegexPattern);
            return dic;
        }


        /// <param name="file">Ro file on current parsing</param>
        internal ROLineCreator(ROFile file)
        {
            this.file = file;
        }

        #region parse control chars

        /// <summary>
        /// Replace the substring with blanks
        /// </summary>
        private void ReplaceSubStringWithBlanks(StringBuilder sb, int fromIndex, int length)
        {
            // The overwrite is done in place so the text keeps its length. Every column after a
            // blanked token therefore stays where the fixed-position readers of the line classes
            // look for it.
            for (int i = fromIndex; i < fromIndex + length; i++)
            {
                sb[i] = ' ';
            }
        }

        /// <summary>
        /// Parse the control characters in rawLine, update the file control characters table.
        /// Use available chars
        /// </summary>
        private string ParseControlCharacters(string rawLine, int lineNumber)
        {
            // Patterns are matched against the untouched rawLine while blanking happens in this
            // copy, so blanking one token never hides text from a later pattern.
            StringBuilder sb = new StringBuilder(rawLine);
            try
            {
                foreach (KeyValuePair<string, string> pair in nameToRegexPattern)
                {
                    // Patterns are compiled with IgnoreCase, so ' IH:1.5 ' is taken like ' ih:1.5
                    // '.
                    Regex reg = new Regex(pair.Value, RegexOptions.IgnoreCase);
                    Match match = reg.Match(rawLine);
                    if (match.Success)
                    {
                        // Only the first match per pattern is used; a second token of the same
                        // code on one line stays in the text unblanked.
                        string result = match.Groups[regexGroupIndex].Value;
                        // This overwrites any value left by earlier lines, so the latest token
                        // wins until UpdateFileControlCharactersTable clears the entry.
                        file.ControlCharsTable[pair.Key] = result;
                        // Group 0 includes both delimiters, so for ' ih:1.5 ' all eight characters
                        // become blanks.
                        ReplaceSubStringWithBlanks(sb, match.Groups[0].Index, match.Groups[0].Length);
                    }
                    else
                    {
                        // When the pattern fails but the line still contains the key text, only a
                        // message naming the line and key is posted and parsing continues.
                        if (rawLine.Contains(pair.Key))
                        {
                            file.Plugin.InsertMessage(Resources.MessageLineHasInvalidFormatOfControlCharacters01, new string[] { lineNumber.ToString(), pair.Key });
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // throw exception with line number for GUI to trace
                throw new ROLineException(Resources.ExceptionROLineIsParsedByRegex0, lineNumber, ex);
            }
            // The returned line has the same length as rawLine, with matched tokens turned into
            // blanks.
            return sb.ToString();
        }

        /// <summary>
        /// Update the file control characters table, depending on the RO code of current line.
        /// </summary>
        /// <param name="lineNumber">Line number for tracing</param>
        private void UpdateFileControlCharactersTable(string roCode, int lineNumber)
        {
            // This runs before ParseControlCharacters, so a value given on the current line is
            // stored after the reset and applies to this line.
            switch (roCode)
            {
                case station:
                case freestation:
                    //clear the control chars on station or freestation line.
                    //Fetch temperature and pressure.
                    if (file.CurrentSession != null)
                    {
                        // FetchControlValues is called before the entries below are nulled, so the
                        // current session still reads the temperature and pressure held in the
                        // table.
                        file.CurrentSession.FetchControlValues();
                    }
                    // A station line resets instrument height, target height, distance type,
                    // vertical type, pressure and temperature. It leaves lengthOffset and
                    // crossOffset untouched.
                    file.ControlCharsTable[ROControlStrings.instrumentHeight] = null;
                    file.ControlCharsTable[ROControlStrings.targetHeight] = null;
                    file.ControlCharsTable[ROControlStrings.distanceType] = null;
                    file.ControlCharsTable[ROControlStrings.verticalInfoType] = null;
                    file.ControlCharsTable[ROControlStrings.pressure] = null;
                    file.ControlCharsTable[ROControlStrings.temperature] = null;
                    break;
                case connectingPoint1:
                case connectingPoint2:
                case newPoint1:
                case newPoint2:
                case newPointBackStraight:
                case newPointBackRadius:
                case newPointForwardIntersection:
                case newPointUpStation:
                case newPointSewer:
                    // Offsets are cleared before every point line, so an lv or qv token affects
                    // only the line that carries it. By contrast, ih, zh, dc, hc, te and dr
                    // persist until the next ST or FS line.
                    file.ControlCharsTable[ROControlStrings.lengthOffset] = null;
                    file.ControlCharsTable[ROControlStrings.crossOffset] = null;
                    break;
                // K and KO lines leave the table as it is.
                case coordinates:
                case CONTROLDISTANCE:
                    break;
                default:
                    // An unknown code is rejected here, before any control token on the line is
                    // parsed.
                    throw new ROLineException(Resources.ExceptionROLineUnhandledCode01, roCode, lineNumber);
            }
        }

        #endregion

        /// <summary>
        /// Returns null for end markers, header lines and lines of the wrong length, so callers
        /// must skip null. Only comment lines and measurement-length lines with a known code
        /// produce a line object; an unknown code throws.
        /// </summary>
        internal virtual ROLine CreateROLine(string rawLine, int lineNumber)
        {
            ROLine roLine = null;

            // The comment test uses the raw line, so a '*' after leading blanks is not a comment
            // and goes on to the later checks.
            if (rawLine.StartsWith("*"))
            {
                roLine = new ROCommentLine(rawLine, lineNumber, file);
                return roLine;
            }

            string trimmedLine = rawLine.TrimStart();
            // A line whose first non-blank characters are '99' sets the file's end flag and
            // produces no line.
            if (trimmedLine.Length >= 2 && trimmedLine.Substring(0, 2) == "99")
            {
                this.file.IsReadEnding = true; 
                return null;
            }
            if (trimmedLine.Length >= 3 && trimmedLine.Substring(0, 3) == "999")
            {
                this.file.IsReadEnding = true; 
                return null;
            }

            // Header lines go to the project info and give no line.
            if (rawLine.StartsWith("=") || rawLine.StartsWith("1="))
            {
                // Header lines are handed whole to the project info and produce no line object.
                file.ProjectInfo.Parse(rawLine, lineNumber);
                return null;
            }

            // Trailing blanks are ignored by this length test, but leading blanks count toward the
            // length.
            if (rawLine.TrimEnd().Length != ROConstants.measureLineLength)
            {
                file.Plugin.InsertMessage(Resources.MessageWrongMeasureLineLength0, new string[] { lineNumber.ToString() });
                return null;
            }

            // The code sits in the first three columns: 'NP ' gives 'NP' and 'K  ' gives 'K'.
            string roCode = rawLine.Substring(0, 3).Trim();
            
            // The reset must come before the parse; in the other order, values given on this very
            // line would be cleared again.
            UpdateFileControlCharactersTable(roCode, lineNumber);
            // From here on rawLine is the blanked copy, and that copy is what the line classes
            // receive.
            rawLine = ParseControlCharacters(rawLine, lineNumber);

            switch (roCode)
            {
                #region Instrument setup
                case station:
                case freestation:
                    roLine = new ROStationLine(rawLine, lineNumber, file, PointType.BasePoint);
                    break;
                #endregion
                #region measurement
                case connectingPoint1:
                    // For both base points (AP/A2) and new points (NP/N2), the first code of each
                    // pair maps to MeasureType.Type2 and the second to Type1.
                    roLine = new ROMeasurementLine(rawLine, lineNumber, file, PointType.BasePoint, MeasureType.Type2);//sight
                    break;
                case connectingPoint2:
                    roLine = new ROMeasurementLine(rawLine, lineNumber, file, PointType.BasePoint, MeasureType.Type1);//measurement
                    break;
                case newPoint1:
                    roLine = new ROMeasurementLine(rawLine, lineNumber, file, PointType.NewPoint, MeasureType.Type2);//sight
                    break;
                case newPoint2:
                    roLine = new ROMeasurementLine(rawLine, lineNumber, file, PointType.NewPoint, MeasureType.Type1);//measurement
                    break;
                #endregion
                #region coordinates
                case coordinates:
                    roLine = new ROCoordinateLine(rawLine, lineNumber, file, PointType.NewPoint);//Coordinate for new point
                    break;
                #endregion
                #region offset distance
                case CONTROLDISTANCE:
                    roLine = new ROControlDistanceLine(rawLine, lineNumber, file, PointType.NewPoint); //CONTROLDISTANCE
                    break;
                #endregion
                #region new point measurement without direction. Handler as connecting points 
                case newPointBackStraight:
                    // ZG, ZR, RV, DH and KP each raise their own flag on the file. Apart from that
                    // they all build the same new-point Type2 measurement line.
                    file.IsZGControlCodeUsed = true;
                    roLine = new ROMeasurementLine(rawLine, lineNumber, file, PointType.NewPoint, MeasureType.Type2);
                    break;
                case newPointBackRadius:
                    file.IsZRControlCodeUsed = true;
                    roLine = new ROMeasurementLine(rawLine, lineNumber, file, PointType.NewPoint, MeasureType.Type2);
                    break;
                case newPointForwardIntersection:
                    file.IsRVControlCodeUsed = true;
                    roLine = new ROMeasurementLine(rawLine, lineNumber, file, PointType.NewPoint, MeasureType.Type2);
                    break;
                case newPointUpStation:
                    file.IsDHControlCodeUsed = true;
                    roLine = new ROMeasurementLine(rawLine, lineNumber, file, PointType.NewPoint, MeasureType.Type2);
                    break;
                case newPointSewer:
                    file.IsKPControlCodeUsed = true;
                    roLine = new ROMeasurementLine(rawLine, lineNumber, file, PointType.NewPoint, MeasureType.Type2);
                    break;
                #endregion
                default:
                    throw new ROLineException(Resources.ExceptionROLineUnhandledCode01, roCode, lineNumber);
            }

            return roLine;
        }
    }
}
