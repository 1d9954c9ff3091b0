/*
 * Reads a workflow settings file of key=value lines into the inherited flag and path properties.
 * Parse first clears the shared _settings dictionary. ParseFile then feeds every line to
 * ParseLine, which skips blanks and comments and adds each trimmed, lowercased key with its value.
 * ValidateMandatoryFields runs next for the comm type, and finally ParseLinesFile moves each
 * recognised key into its property and removes it. Any key still left at the end is an error, so
 * the dictionary also serves as the list of settings not yet consumed.
 */
using CommLayerInterface;
using Languages;
using Resources = Languages.Resources;
using System;
using System.Collections.Generic;
using System.IO;

namespace WorkflowDataHandler
{
    public partial class WorkflowFileParser : WorkflowFileParserBase
    {
        /// <summary>
        /// Holds key/value pairs from the current file only: it is cleared at the start of each
        /// Parse and emptied again as ParseLinesFile consumes known keys.
        /// </summary>
        private readonly Dictionary<string, string> _settings = new Dictionary<string, string>();

        /// <summary>
        /// Keys are lowercased before they are compared, so these constants must stay lowercase
        /// to ever match.
        /// </summary>
        private const string VERIFY = "daliverify";
        private const string IDENTIFY_ALWAYS = "daliidentifyalways";
        private const string MULTIPLE_DEVICE_CONFIGURING = "dalimultidevice";
        private const string COMMISSION_ALL = "dalicommissionall";
        private const string CHECK_DEVICE_MODEL = "checkdevicemodel";
        private const string DALI_FACTORY_NEW = "dalifactorynew";
        private const string ECO_FACTORYLINK_OUTPUT_LOCATION = "calmeviooutputlocation";
        private const string CHECK_DEVICE_PRESENT = "dalicheckdevicepresent";
        private const string TRUE = "true";
        private const string FALSE = "false";
        /// <summary>
        /// A version line is accepted and then discarded, so it never counts as an unknown field.
        /// </summary>
        private const string VERSION = "fileversion";

        private const char LINE_DIVIDER = '=';
        private const char COMMENT = '#';

        protected override void Parse(string fileLocation, CommType commType)
        {
            // With a null or empty path nothing is read, and the properties keep the defaults that
            // ParseWorkflowFile set just before.
            if(!string.IsNullOrEmpty(fileLocation))
            {
                _settings.Clear();
                ParseFile(fileLocation);
                // Runs after the whole file is in _settings and before any key is removed, so it
                // sees every setting that was read.
                ValidateMandatoryFields(commType);
                ParseLinesFile();
            }
        }

        private void ParseLinesFile()
        {
            if(_settings.ContainsKey(VERSION))
            {
                _settings.Remove(VERSION);
            }
            if(_settings.ContainsKey(VERIFY))
            {
                WriteAndVerify = ParseStringToBoolean(_settings[VERIFY]);
                _settings.Remove(VERIFY);
            }
            if(_settings.ContainsKey(IDENTIFY_ALWAYS))
            {
                IdentifyAlways = ParseStringToBoolean(_settings[IDENTIFY_ALWAYS]);
                _settings.Remove(IDENTIFY_ALWAYS);
            }
            if(_settings.ContainsKey(MULTIPLE_DEVICE_CONFIGURING))
            {
                MultipleDeviceConfiguring = ParseStringToBoolean(_settings[MULTIPLE_DEVICE_CONFIGURING]);
                _settings.Remove(MULTIPLE_DEVICE_CONFIGURING);
            }
            if(_settings.ContainsKey(COMMISSION_ALL))
            {
                CommissionAll = ParseStringToBoolean(_settings[COMMISSION_ALL]);
                _settings.Remove(COMMISSION_ALL);
            }
            if(_settings.ContainsKey(CHECK_DEVICE_MODEL))
            {
                CheckDeviceModel = ParseStringToBoolean(_settings[CHECK_DEVICE_MODEL]);
                _settings.Remove(CHECK_DEVICE_MODEL);
            }
            if(_settings.ContainsKey(DALI_FACTORY_NEW))
            {
                DaliFactoryNew = ParseStringToBoolean(_settings[DALI_FACTORY_NEW]);
                _settings.Remove(DALI_FACTORY_NEW);
            }
            if(_settings.ContainsKey(ECO_FACTORYLINK_OUTPUT_LOCATION))
            {
                CalmeVioOutputLocation = _settings[ECO_FACTORYLINK_OUTPUT_LOCATION];
                // ParseLine rejects empty values, so when this key is present the value is never
                // empty and the flag comes out true; a file without the key leaves it false.
                CalmeVioEnabled = _settings[ECO_FACTORYLINK_OUTPUT_LOCATION] != string.Empty;
                _settings.Remove(ECO_FACTORYLINK_OUTPUT_LOCATION);
            }
            if(_settings.ContainsKey(CHECK_DEVICE_PRESENT))
            {
                CheckDevicePresent = ParseStringToBoolean(_settings[CHECK_DEVICE_PRESENT]);
                _settings.Remove(CHECK_DEVICE_PRESENT);
            }

            // Anything left is a key this parser does not know. All such keys are listed in a
            // single exception, one key=value per line.
            if(_settings.Count > 0)
            {
                string everything = string.Empty;

                foreach(var item in _settings)
                {
                    everything += string.Format("{0}={1}{2}", item.Key, item.Value, Environment.NewLine);
                }

                throw new ArgumentException(string.Format(Resources.WorkflowStrings.WorkflowFileParser_TooManyFieldsInFile, everything));
            }
        }

        /// <summary>
        /// Case is ignored, and " True " still works because the value was trimmed before it got
        /// here.
        /// </summary>
        private bool ParseStringToBoolean(string boolean)
        {
            if(boolean.ToLower() == TRUE)
            {
                return true;
            }
            else if(boolean.ToLower() == FALSE)
            {
                return false;
            }

            // Any other text, such as "yes" or "1", is rejected rather than read as false.
            throw new ArgumentException(string.Format(Resources.WorkflowStrings.WorkflowFileParser_InvalidArguments, boolean));
        }

        private void ParseFile(string fileLocation)
        {
            StreamReader reader = null;

            try
            {
                reader = new StreamReader(fileLocation);

                string line;

                while((line = reader.ReadLine()) != null)
                {
                    ParseLine(line);
                }
            }
            catch(FileNotFoundException fileNotFoundException)
            {
                throw new WorkflowFileParserException(string.Format(Languages.Languages.PrefixWithErrorNumber(Resources.WorkflowStrings.WorkflowFileParser_WorkflowFileNotFound), fileLocation), fileNotFoundException);
            }
            catch(DirectoryNotFoundException directoryNotFoundException)
            {
                throw new WorkflowFileParserException(string.Format(Languages.Languages.PrefixWithErrorNumber(Resources.WorkflowStrings.WorkflowFileParser_WorkflowFilePathNotFound), fileLocation), directoryNotFoundException);
            }
            catch(IOException ioException)
            {
                // FileNotFoundException and DirectoryNotFoundException derive from IOException, so
                // their handlers must stay above this one. An ArgumentException thrown by
                // ParseLine is not caught here and reaches the caller unwrapped.
                throw new WorkflowFileParserException(string.Format(Languages.Languages.PrefixWithErrorNumber(Resources.WorkflowStrings.WorkflowCore_WorkflowFileCouldNotBeParsed), fileLocation), ioException);
            }
            finally
            {
                // The reader is still null if its constructor threw, so only a reader that was
                // actually opened is closed.
                if(reader != null)
                {
                    reader.Close();
                }
            }
        }

        private void ParseLine(string line)
        {
            // Leading '=' characters are dropped, so "==mode=x" becomes "mode=x"; a line made only
            // of '=' becomes empty and is skipped.
            line = line.TrimStart(LINE_DIVIDER);

            // Only a truly empty line is skipped. A line of spaces is not empty, splits into one
            // part and is rejected as invalid below.
            if(string.IsNullOrEmpty(line))
            {
                return;
            }
            else if(line[0] == COMMENT)
            {
                // Only '#' in the first column marks a comment; "  #note" is parsed as a setting
                // and, lacking '=', fails below.
                return;
            }

            // Exactly one '=' is allowed. "a=b" gives two parts, while "a" gives one and "a=b=c"
            // gives three; both are rejected by the default case, so a value can never contain
            // '='.
            string[] parts = line.Split(LINE_DIVIDER);
            string key = string.Empty;
            string parameter = string.Empty;

            switch(parts.Length)
            {
                case 2:
                {
                    // Only the key is lowercased; values keep their case, so the output location
                    // path stays as written.
                    key = parts[0].Trim().ToLower();
                    parameter = parts[1].Trim();

                    if(string.IsNullOrEmpty(key))
                    {
                        throw new ArgumentException(string.Format(Resources.WorkflowStrings.WorkflowFileParser_InvalidParameterInFile, line));
                    }

                    // "dalionly=" splits into the key and an empty string, so a missing value is
                    // caught here.
                    if(string.IsNullOrEmpty(parameter))
                    {
                        throw new ArgumentException(string.Format(Resources.WorkflowStrings.WorkflowFileParser_InvalidParameterInFile, line));
                    }

                    // Dictionary.Add throws ArgumentException on a repeated key. Because keys are
                    // lowercased, "DaliVerify" and "daliverify" on two lines count as the same
                    // key.
                    _settings.Add(key, parameter);
                }
                break;

                default:
                {
                    throw new ArgumentException(string.Format(Resources.WorkflowStrings.WorkflowFileParser_InvalidLineInFile, line));
                }
            }
        }
    }
}
