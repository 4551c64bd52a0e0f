/*
 * Represents one measurement line of an RO file and carries it from raw text to a plugin insert.
 * The constructor copies the control values in force at that line from the file's table. Parse
 * reads the identifier, field code, horizontal angle, distance and one vertical value from fixed
 * columns. Insert calls Check, which throws when the station, field code or identifier is missing.
 * Check returns false after posting a message for missing or out-of-range values, and the
 * measurement is then skipped.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Modules.Survey.Import.RO.Exceptions;
using Autodesk.Map.IM.Modules.Survey.Import.RO.Properties;
using Autodesk.Map.IM.Modules.Survey.ImportAPI;

namespace Autodesk.Map.IM.Modules.Survey.Import.RO
{
    internal class ROMeasurementLine : ROMeasureLine
    {
        /// <summary>
        /// Each numeric field starts as Constant.NullDouble, and the checks compare against it to
        /// tell a missing value from a real zero.
        /// </summary>
        private double targetHeight = Constant.NullDouble;
        private double distance = Constant.NullDouble;
        private DistanceType distanceType = DistanceType.Unknown;
        private double horizontalAngle = Constant.NullDouble;
        private double verticalAngle = Constant.NullDouble;
        private double horizontalDiffAngle = Constant.NullDouble;
        /// <summary>
        /// Nothing in this class assigns this field, so it is always passed to the plugin as
        /// ZenithAngle.
        /// </summary>
        private VAngleType verticalAngleType = VAngleType.ZenithAngle;
        private double heightDifference = Constant.NullDouble;
        private double lengthOffset = Constant.NullDouble;
        private double crossOffset = Constant.NullDouble;
        /// <summary>
        /// Set from the hc entry in FetchControlValues. It decides whether Parse fills
        /// verticalAngle, fills heightDifference, or fails.
        /// </summary>
        private VerticalInfoType verticalInfoType = VerticalInfoType.UnSupported;
        private MeasureType measureType;

        public VerticalInfoType VerticalInfoType
        {
            get { return verticalInfoType; }
        }

        public MeasureType MeasureType
        {
            get { return measureType; }
        }

        public double TargetHeight
        {
            get { return targetHeight; }
        }

        public double LengthOffset
        {
            get { return lengthOffset; }
        }

        public double CrossOffset
        {
            get { return crossOffset; }
        }

        public double Distance
        {
            get { return distance; }
        }

        public DistanceType DistanceType
        {
            get { return distanceType; }
        }

        public double HorizontalAngle
        {
            get { return horizontalAngle; }
        }

        public double VerticalAngle
        {
            get { return verticalAngle; }
        }

        public double HorizontalDiffAngle
        {
            get { return horizontalDiffAngle; }
        }

        public VAngleType VerticalAngleType
        {
            get { return verticalAngleType; }
        }

        public double HeightDifference
        {
            get { return heightDifference; }
        }

        /// <summary>
        /// The table is read here rather than in Parse, so the object takes the values as they
        /// stand right after CreateROLine updated the table for this line. Later lines that change
        /// the table do not affect it.
        /// </summary>
        internal ROMeasurementLine(string rawline, int lineNumber, ROFile file, 
            PointType ptType, MeasureType measureType)
            : base(rawline, lineNumber, file, ptType)
        {
            this.measureType = measureType;

            //fetch temporary control chars
            FetchControlValues(file.ControlCharsTable);
        }

        /// <summary>
        /// When Check returns false, nothing is inserted and no exception is raised; a message has
        /// already been posted.
        /// </summary>
        public override void Insert()
        {
            // only if this measure has valid data
            // otherwise we skip the measure insert
            if (Check())
            {
                try
                {
                    File.Plugin.InsertMeasurement(MeasureType, File.StationFID, Identifier, FieldCode, PointType,
                                       TargetHeight, LengthOffset, CrossOffset, Distance, DistanceType,
                                       HorizontalAngle, VerticalAngle, VerticalAngleType, HeightDifference);
                }
                catch (ImportMeasurementException ex)
                {
                    // Both plugin exception types are wrapped in the same ROFormatException
                    // carrying the line number, with the plugin exception kept as the inner
                    // exception.
                    throw new ROFormatException(String.Format(Resources.ExceptionROFormatUnsupportedDataValue, LineNumber), ex);
                }
                catch (ImportInvalidDataException ex)
                {
                    throw new ROFormatException(String.Format(Resources.ExceptionROFormatUnsupportedDataValue, LineNumber), ex);
                }
            }
        }

        public override bool Parse()
        {
            /* pointtype */
            if (PointType == PointType.BasePoint)
            {
                // Base points and new points keep their identifiers in different columns of the
                // same fixed layout.
                Identifier = ROTools.FetchStringCodeData(Line, ROConstants.basePointIdentifierStartPos, ROConstants.identifierLength);
            }
            else
            {
                Identifier = ROTools.FetchStringCodeData(Line, ROConstants.newPointIdentifierStartPos, ROConstants.identifierLength);
            }

            // An empty identifier becomes null so that Check throws on it later; the field code
            // gets the same treatment below.
            if (String.IsNullOrEmpty(Identifier))
                Identifier = null;

            /* FieldCode */
            FieldCode = ROTools.FetchStringCodeData(Line, ROConstants.fieldCodeStartPos, ROConstants.measurementFieldCodeLength);

            if (String.IsNullOrEmpty(FieldCode))
                FieldCode = null;

            // Read values from right position
            horizontalAngle = ROTools.FetchDoubleCodeData(Line, ROConstants.horizontalAngleStartPos,
                                                          ROConstants.horizontalAngleLength,
                                                          Resources.MessageHorizontalAngle, LineNumber);

            distance = ROTools.FetchDoubleCodeData(Line, ROConstants.distanceStartPos, ROConstants.distanceLength,
                                                   Resources.MessageDistance, LineNumber);
                        
            // Example: 'hc2' on an ST line makes every later measurement line read the vertical
            // column as a zenith angle, until the next ST or FS line clears hc.
            if (VerticalInfoType == VerticalInfoType.Zenith)
            {
                verticalAngle = ROTools.FetchDoubleCodeData(Line, ROConstants.verticalInfoStartPos, ROConstants.verticalInfoLength,
                                                            Resources.MessageZenithAngle, LineNumber);
            }
            else if (VerticalInfoType == VerticalInfoType.HeightDifference)
            {
                heightDifference = ROTools.FetchDoubleCodeData(Line, ROConstants.verticalInfoStartPos, ROConstants.verticalInfoLength,
                                                               Resources.MessageHeightDifference, LineNumber);
            }
            else
            {
                // With no hc of 2 or 5 in force, no vertical value is read and Parse returns
                // false. For example, after an ST line clears hc and before a new hc token, every
                // measurement line ends here.
                OnInsertMessage(Resources.MessageNoVAngleTypeControlCharacters0, new string[] { LineNumber.ToString() });
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// The three throwing checks run first and stop the import of this line with an exception.
        /// The instrument-specific checks that follow only return false.
        /// </summary>
        protected override bool Check()
        {
            //For all measurements the instrument must be active
            if (File.StationFID == Constant.NullLong)
            {
                throw new ROFormatException(Resources.ExceptionROFormatNoSessionForMeasure, LineNumber);
            }
            if (FieldCode == null)
            {
                throw new ROFormatException(Resources.ExceptionROFormatFieldcodeNull0, LineNumber);
            }
            if (Identifier == null)
            {
                throw new ROFormatException(Resources.ExceptionROFormatIdentifierNullForMeasurement0, LineNumber);
            }
            // A tachymeter needs a horizontal angle and checks angle ranges. A Rotation instrument
            // needs only a height difference. Any other instrument type throws below.
            switch (File.Plugin.SelectedInstrumentType)
            {
                case InstrumentType.Tachyeometer:
                    return CheckTachymeterMeasure(File.Plugin.ImportAngleUnit, LineNumber);
                case InstrumentType.Rotation:
                    return CheckNivellementMeasure(LineNumber);
            }
            throw new ROFormatException(Resources.MessageInstrumentUnexpected);
        }
        
        private bool CheckTachymeterMeasure(MeasuringUnit angleUnitID, int line)
        {
            // check horizontal angle
            if (HorizontalAngle == Constant.NullDouble)
            {
                OnInsertMessage(Resources.MessageHorizontalAngleValueNull0, new string[] { line.ToString() });
                return false;
            }

            // check distance
            if (DistanceType == DistanceType.Unknown)
            {
                if (Distance != Constant.NullDouble)
                {
                    throw new ROFormatException(Resources.ExceptionROFormatDistanceTypeIsNullForMeasuremnt0, LineNumber);
                }
                else
                {
                    //it's OK to have no distance however
                }
            }

            // check angles
            return CheckHorizontalAngle(HorizontalAngle, File.Plugin.ImportAngleUnit, LineNumber)
                   && CheckVerticalAngle(VerticalAngle, File.Plugin.ImportAngleUnit, LineNumber);
        }

        private bool CheckTapeMeasure(int lineNumber)
        {
            // if no tape, we require a distance value, at least normal
            if (Distance == Constant.NullDouble)
            {
                OnInsertMessage(Resources.MessageDistanceValueNull0, new string[] { lineNumber.ToString() });
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only the height difference is required here; angles and distance are not checked on this
        /// path.
        /// </summary>
        private bool CheckNivellementMeasure(int lineNumber)
        {
            // a height difference value is required
            if (HeightDifference == Constant.NullDouble)
            {
                OnInsertMessage(Resources.MessageHeightDifferenceValueNull0, new string[] { lineNumber.ToString() });
                return false;
            }
            return true;
        }

        /// <summary>
        /// Bounds are inclusive and depend on the import unit: 400 gon passes, while 400.5 or -0.1
        /// gon fail. A missing angle passes without any check.
        /// </summary>
        private bool CheckHorizontalAngle(double angle, MeasuringUnit angleUnitID, int lineNumber)
        {
            // ignore missing angles
            if (angle == Constant.NullDouble)
            {
                return true;
            }
            // The unit is compared as an int against the code pairs labelled below. A code not
            // listed falls through and passes without a range check.
            switch ((int)angleUnitID)
            {
                case 3005: // rad
                case 3006:
                    // check rad values for a full round
                    if (angle > (2 * System.Math.PI) || angle < 0)
                    {
                        OnInsertMessage(Resources.MessageHorizontalAngleValueBeyondRange0, new string[] { lineNumber.ToString() });
                        return false;
                    }
                    break;
                // gon
                case 3003:
                case 3004:
                    // check gon values for [0..400]
                    if (angle > 400 || angle < 0)
                    {
                        OnInsertMessage(Resources.MessageHorizontalAngleValueBeyondRange0, new string[] { lineNumber.ToString() });
                        return false;
                    }
                    break;
                // degree
                case 3001:
                case 3002:
                    // check deg values for [0..360]
                    if (angle > 360 || angle < 0)
                    {
                        OnInsertMessage(Resources.MessageHorizontalAngleValueBeyondRange0, new string[] { lineNumber.ToString() });
                        return false;
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// Vertical angles are held to the same full-round ranges as horizontal ones, and a missing
        /// vertical angle passes.
        /// </summary>
        private bool CheckVerticalAngle(double angle, MeasuringUnit angleUnitID, int lineNumber)
        {
            // ignore missing angles
            if (angle == Constant.NullDouble)
            {
                return true;
            }
            switch ((int)angleUnitID)
            {
                // rad
                case 3005:
                case 3006:
                    // check rad values for a full round
                    if (angle < 0 || angle > (2 * System.Math.PI))
                    {
                        OnInsertMessage(Resources.MessageVerticalAngleValueBeyondRange0, new string[] { lineNumber.ToString() });
                        return false;
                    }
                    break;
                // gon
                case 3003:
                case 3004:
                    // check gon values for [0..400]
                    if (angle > 400 || angle < 0)
                    {
                        OnInsertMessage(Resources.MessageVerticalAngleValueBeyondRange0, new string[] { lineNumber.ToString() });
                        return false;
                    }
                    break;
                // degree
                case 3001:
                case 3002:
                    // check deg values for [0..360]
                    if (angle > 360 || angle < 0)
                    {
                        OnInsertMessage(Resources.MessageVerticalAngleValueBeyondRange0, new string[] { lineNumber.ToString() });
                        return false;
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// All controls values that belongs to one measure therefore we read them first
        /// </summary>
        /// <param name="controlCharsTable">the control characters</param>
        private void FetchControlValues(Dictionary<string, string> controlCharsTable)
        {
            // Each control value is parsed with the invariant culture, so the token '1.5' is read
            // the same whatever the system locale.
            if (controlCharsTable[ROControlStrings.targetHeight] != null)
            {
                // On a failed parse the field is set back to the null value.
                if (!Double.TryParse(controlCharsTable[ROControlStrings.targetHeight], NumberStyles.Float, CultureInfo.InvariantCulture, out targetHeight))
                {
                    targetHeight = Constant.NullDouble;
                    OnInsertMessage(Resources.MessageErrorParseTargetHeight0, new string[] { LineNumber.ToString() });
                }
                // Example: the token 'zh:.001' parses to 0.001 and then becomes
                // Constant.NullDouble, exactly as if no target height had been given.
                if (targetHeight == 0.001)
                {//overcome RO convert error, maybe in function because final value is not exactly, use equals may be not safe
                    targetHeight = Constant.NullDouble;
                }
            }

            // lv and qv only ever reach this table from the current line, because CreateROLine
            // clears them before each point line.
            if (controlCharsTable[ROControlStrings.lengthOffset] != null)
            {
                if (!Double.TryParse(controlCharsTable[ROControlStrings.lengthOffset], NumberStyles.Float, CultureInfo.InvariantCulture, out lengthOffset))
                {
                    lengthOffset = Constant.NullDouble;
                    OnInsertMessage(Resources.MessageErrorParseLengthOffset0, new string[] { LineNumber.ToString() });
                }
            }

            if (controlCharsTable[ROControlStrings.crossOffset] != null)
            {
                if (!Double.TryParse(controlCharsTable[ROControlStrings.crossOffset], NumberStyles.Float, CultureInfo.InvariantCulture, out crossOffset))
                {
                    crossOffset = Constant.NullDouble;
                    OnInsertMessage(Resources.MessageErrorParseCrossOffset0, new string[] { LineNumber.ToString() });
                }
            }

            // A dc of '1' gives Tachy_Laser and '2' gives Tape. Any other digit or a cleared entry
            // leaves Unknown, which makes CheckTachymeterMeasure throw if the line has a distance.
            if (controlCharsTable[ROControlStrings.distanceType] == "1")
            {
                distanceType = DistanceType.Tachy_Laser;
            }

            if (controlCharsTable[ROControlStrings.distanceType] == "2")
            {
                distanceType = DistanceType.Tape;
            }

            // An hc of '2' selects zenith and '5' selects height difference. Anything else,
            // including an entry cleared by a station line, gives UnSupported, which makes Parse
            // fail.
            if (File.ControlCharsTable[ROControlStrings.verticalInfoType] == "2")
            {
                verticalInfoType = VerticalInfoType.Zenith;
            }
            else if (File.ControlCharsTable[ROControlStrings.verticalInfoType] == "5")
            {
                verticalInfoType = VerticalInfoType.HeightDifference;
            }
            else
            {
                verticalInfoType = VerticalInfoType.UnSupported;
            }
        }
    }    
}
