/*
 * Turns command-line arguments into an options object. Parse walks each argument, strips its
 * leading dashes, splits it at '=' into a command name and a value, and fills the matching
 * property. It then calls ValidateParameter to check the combination for the chosen action. Any
 * rejected argument makes Parse return null and report the reason through the ReturnCode out
 * parameter. The Convert command is accepted only if the Registration key check passes.
 */
using Helpers;
using System;

namespace NortaTia
{
    public class AutoProceduresClass
    {
        #region public properties

        /// <summary>
        /// Input formats accepted by the Format command; NaN is the default meaning no format was
        /// given, which ValidateParameter rejects for Convert.
        /// </summary>
        public enum InputFormatEnum
        {
            NaN, BRITELIN, ETC, Excel,Syletra,FLK
        }

        /// <summary>
        /// Command names, matched case-insensitively against the text before '='. Only Convert,
        /// Help and Readout become the Action; the rest fill option properties.
        /// </summary>
        public enum CommandEnum
        {
            NaN, Convert, Help, Format, InputFile, Outputfile, Config, Readout, Meter, timeOut
        }

        /// <summary>
        /// Result codes grouped by number range: general ones from 0, file codes from 100, JSON
        /// configuration codes from 300, 400 for the unregistered case and meter codes from 501.
        /// Members without an explicit value continue from the previous one, so
        /// InputFilePathIsEmpty is 101.
        /// </summary>
        public enum ReturnCode
        {
            OK = 0, UnknownError, InvalidParameter, SearchMeterTimeOut,

			UnknownSource = 100,
			InputFilePathIsEmpty,
			InputFileNotFound,
			InputFileOpenError,
			InputFileIsEmpty,
			InputFileDoubleID,
			SaveFileError,
			ParseError,
			OutputPathNotFound,
			FormatNotSet,
			WrongInputFormat,
			InputFileDoesntExist,
			oldETCFile,

			OpenJsonError = 300,
			JsonFileNotSet,
			JsonMissingRequiredConnections,
			IncorrectFileConfiguration,
			JsonFileDoesntExist,
			
			DemoVersion = 400,

			CouldNotFoundThatMeter = 501,
			FirmwareNotAvaibleToParse,
			NoMeterFound,
			MeterSearchingError,
			ReadMeterStructureError
        }

        //Parameters:
        public CommandEnum Action { get; set; }
        public InputFormatEnum InputFormat { get; set; }
        public string Input { get; set; }
        public string MeterName { get; set; }
        public string Output { get; set; }
        public string Configuration { get; set; }
        /// <summary>
        /// Filled by the Config command; Parse does not set the Configuration property.
        /// </summary>
        public string JsonFilePath { get; set; }
        /// <summary>
        /// Kept as the raw text after '=', or null when the option has no single value; nothing
        /// here converts it to a number.
        /// </summary>
        public string TimeoutTime { get; set; }

        #endregion

        #region public methods

        /// <summary>
        /// Returns null with parameterError still OK when args is null or empty, so callers must
        /// check for null even on OK. A repeated option overwrites the earlier value, and the last
        /// action command seen decides Action.
        /// </summary>
        public static AutoProceduresClass Parse(string[] args, out ReturnCode parameterError)
        {
            AutoProceduresClass retValue = null;
            parameterError = ReturnCode.OK;

            if (args?.Length > 0)
            {
                retValue = new AutoProceduresClass();

                for (int i = 0; i < args.Length; i++)
                {
                    // Example: "--InputFile=data.csv" loses its dashes and splits into
                    // ["InputFile", "data.csv"]. A value that itself contains '=' gives more than
                    // two parts and is then treated as not set.
                    string[] actComand = args[i].TrimStart(new char[] { '-' }).Split(new char[] { '=' });

                    CommandEnum parsedCommand = CommandEnum.NaN;

                    // Case is ignored, so "inputfile" selects InputFile; Enum.TryParse also
                    // accepts numeric text such as "2".
                    if (Enum.TryParse(actComand[0], true, out parsedCommand))
                    {
                        switch (parsedCommand)
                        {
                            case CommandEnum.Convert:
                                // If the registration key is not detected, parsing stops here and
                                // returns null with DemoVersion.
                                if (!NortaTia.Registry.Registration.Reg.isRegistered())
                                {
                                    Logger.LogText("DataFromFileViewModel.NOT_REGISTERED");
                                    parameterError = ReturnCode.DemoVersion;
                                    return null;
                                }
                                retValue.Action = CommandEnum.Convert;
                                break;

                            case CommandEnum.Help:
                                retValue.Action = CommandEnum.Help;
                                break;

                            case CommandEnum.InputFile:
                                if(actComand.Length == 2 && !string.IsNullOrEmpty(actComand[1]))
                                {
                                    retValue.Input = actComand[1];
                                }
                                else
                                {
                                    parameterError = ReturnCode.InputFileIsEmpty;
                                    Console.WriteLine("Input file not set.");
                                    return null;
                                }
                                break;

                            case CommandEnum.Format:
                                InputFormatEnum format = InputFormatEnum.NaN;
                                if (actComand.Length == 2 && !string.IsNullOrEmpty(actComand[1]))
                                {
                                    if (Enum.TryParse(actComand[1], true, out format))
                                    {
                                        retValue.InputFormat = format;
                                    }
                                    else
                                    {
                                        parameterError = ReturnCode.WrongInputFormat;
                                        Console.WriteLine("Unknown Input format.");
                                        return null;
                                    }
                                }
                                else
                                {
                                    parameterError = ReturnCode.FormatNotSet;
                                    Console.WriteLine("Input format not set.");
                                    return null;
                                }
                                break;

                            case CommandEnum.Outputfile:

                                if (actComand.Length == 2 && !string.IsNullOrEmpty(actComand[1]))
                                {
                                    retValue.Output = actComand[1];
                                }
                                else
                                {
                                    parameterError = ReturnCode.OutputPathNotFound;
                                    Console.WriteLine("Output file not set.");
                                    return null;
                                }
                                break;

                            case CommandEnum.Config:

                                if (actComand.Length == 2 && !string.IsNullOrEmpty(actComand[1]))
                                {
                                    retValue.JsonFilePath = actComand[1];
                                }
                                else
                                {
                                    parameterError = ReturnCode.JsonFileNotSet;
                                    Console.WriteLine("Json file not set.");
                                    return null;
                                }
                                break;

                            case CommandEnum.Readout:
                                retValue.Action = CommandEnum.Readout;
                                break;

                            case CommandEnum.timeOut:
                                // Unlike the file options, a missing value does not fail here:
                                // timeOut and Meter store null, and an empty value after '=' is
                                // stored as an empty string.
                                retValue.TimeoutTime = actComand.Length == 2 ? actComand[1] : null;
                                break;
                            case CommandEnum.Meter:
                                retValue.MeterName = actComand.Length == 2 ? actComand[1] : null;
                                break;
                            // Reached for parsed names with no case above, such as NaN or a number
                            // outside the defined members. The code is recorded but the loop
                            // continues, so a non-null result can still come back with
                            // WrongInputFormat if validation passes.
                            default:
                                parameterError = ReturnCode.WrongInputFormat;
                                Console.Error.WriteLine("Paramtert unknown: " +actComand[0]);
                                if(actComand.Length == 2)
                                {
                                    Console.Error.WriteLine("Paramtert value: " + actComand[1]);
                                }
                                break;
                        }
                    }
                    else
                    {
                        // Text that is not a command name stops parsing at once.
                        Console.Error.WriteLine("Parametr is not validate.");
                        parameterError = ReturnCode.InvalidParameter;
                        return null;
                    }
                }

                // Runs only after every argument is read, so the order of options does not affect
                // it.
                if (!retValue.ValidateParameter())
                {
                    Console.Error.WriteLine("Parametr is not validate.");
                    parameterError = ReturnCode.InvalidParameter;
                    return null;
                }
            }
            return retValue;
        }
        #endregion

        #region non public methods

        /// <summary>
        /// Help and Readout need nothing else, and Convert needs a format, an input and an output.
        /// Any other Action fails, including the unset NaN or an option name such as Format given
        /// as a number. Meter, timeout and config values are not checked here.
        /// </summary>
        public bool ValidateParameter()
        {
            if (Action == CommandEnum.NaN)
            {
                Console.Error.WriteLine("Paramtert action is not set.");
                return false;
            }

            if (Action == CommandEnum.Help) 
                return true;

            if (Action == CommandEnum.Convert)
            {
                if (InputFormat == InputFormatEnum.NaN)
                {
                    Console.Error.WriteLine("Paramtert inputFormat is not set for action Convert.");
                    return false;
                }
                if (string.IsNullOrEmpty(Input))
                {
                    Console.Error.WriteLine("Paramtert Input is not set for action Convert.");
                    return false;
                }
                if (string.IsNullOrEmpty(Output))
                {
                    Console.Error.WriteLine("Paramtert Output is not set for action Convert.");
                    return false;
                }
                return true;
            }

            if(Action == CommandEnum.Readout)
            {
                return true;
            }
            return false;
        }


        #endregion
    }
}
