/*
 * Holds identification details read from a meter, such as versions, names, serial number and
 * network data, along with the raw response text, and uses that raw text to pick a meter model.
 * RetrieveMeterModel tests RawData against each model's regex patterns from the embedded
 * model-definitions document and returns the first model that matches, or UNKNOWN.
 * ParseAccordingTo then finds, by reflection, a parser type named after that model and hands it
 * this instance so it can fill in the remaining properties. A caller sets RawData first, calls
 * RetrieveMeterModel and can pass its result to ParseAccordingTo.
 */
using System;
using System.Reflection;
using System.Text.RegularExpressions;

namespace BriviNia.Meters
{
    public class MeterBasicInformation
    {
        string _calibrtionDate;
        string _softwareVersion;
        string _hardwareVersion;
        bool   _OldSoftwareVersion;
        bool _isBarcode;
        string _meterName;
        string _serialNumber;
        string _rawData;
        string _ipAddress;
        string _pinCode;
        string _BoardVer;
        string _disc;
        string _manufacturer;

        public string               calibrationDate
        {
            get
            {
                return _calibrtionDate;
            }
            set
            {
                _calibrtionDate = value;
            }
        }

        public string               SoftwareVersion
        {
            get
            {
                return _softwareVersion;
            }
            set
            {
                _softwareVersion = value;
            }
        }

        public string               HardwareVersion
        {
            get
            {
                return _hardwareVersion;
            }
            set
            {
                _hardwareVersion = value;
            }
        }

        public bool                 OldSoftwareVersion
        {
            get
            {
                return _OldSoftwareVersion; 
            }
            set
            {
                _OldSoftwareVersion =  value;
            }
            
        }

        public bool                 IsBarcode { get => _isBarcode;
            set => _isBarcode = value;
        }

        public string               MeterName
        {
            get
            {
                return _meterName;
            }
            set
            {
                _meterName = value;
            }
        }

        public string               SerialNumber
        {
            get
            {
                return _serialNumber;
            }
            set
            {
                _serialNumber = value;
            }
        }

        /// <summary>
        /// Text matched against model patterns in RetrieveMeterModel; it must be set before that
        /// call, since null or empty yields UNKNOWN straight away.
        /// </summary>
        internal string             RawData
        {
            get
            {
                return _rawData;
            }
            set
            {
                _rawData = value;
            }
        }

        public string               IpAddress
        {
            get
            {
                return _ipAddress;
            }
            set
            {
                _ipAddress = value;
            }
        }

        public string PinCode
        {
            get
            {
                return _pinCode;
            }
            set
            {
                _pinCode = value;
            }
        }

        public string BoardVer
        {
            get
            {
                return _BoardVer;
            }
            set
            {
                _BoardVer = value;
            }
        }

        public string Disc
        {
            get
            {
                return _disc;
            }
            set
            {
                _disc = value;
            }
        }

        public string Manufacturer
        {
            get
            {
                return _manufacturer;
            }
            set
            {
                _manufacturer = value;
            }
        }


        /// <summary>
        /// Returns the first model in Meter.MeterModel declaration order whose patterns match
        /// RawData, so reordering the enum can change which model wins when patterns of two models
        /// both match.
        /// </summary>
        internal Meter.MeterModel   RetrieveMeterModel()
        {
           
            if (string.IsNullOrEmpty(_rawData))
            {
                ProgramLog.LogInfo("RetrieveMeterModel, rawData empty.");
                return Meter.MeterModel.UNKNOWN;
            }   

            // A fresh handler built with the default constructor loads the embedded
            // model-definitions document on every call; RetrieveAvailableRegex gives an empty list
            // for UNKNOWN, so that value adds no checks.
            MetersXmlHandler metersHandler = new MetersXmlHandler();

            foreach (Meter.MeterModel model in (Meter.MeterModel[])Enum.GetValues(typeof(Meter.MeterModel)))
            {
                // Any exception while checking one model, such as a pattern that Regex.IsMatch
                // rejects as invalid, abandons that model's remaining patterns and the loop moves
                // on to the next model.
                try
                {
                    ProgramLog.LogInfo("RetrieveAvailableRegex for " + model.ToString());
                    
                    foreach (string regex in metersHandler.RetrieveAvailableRegex(model))
                    {
                        ProgramLog.LogInfo("Checking regex for " + model.ToString() + " regex value = " + (regex ?? "NULL!!"));

                        // Matching ignores case and may hit anywhere in RawData. The second test
                        // accepts any pattern containing the literal text Solarmex Memory whenever
                        // RawData contains that same text (compared case-sensitively), even if the
                        // pattern as a regex does not match.
                        if (Regex.IsMatch(_rawData, regex, RegexOptions.IgnoreCase) || (regex.Contains("Solarmex Memory") && _rawData.Contains("Solarmex Memory")))
                        {
                            ProgramLog.LogInfo(model.ToString() + " Positive veryfication, regex value = " + regex);
                            return model;
                        }

                    }
                    ProgramLog.LogInfo("Checking next model");
                }
                
                catch (Exception)
                {

                }
                
            }

            // Reached only when no pattern of any model matched.
            return Meter.MeterModel.UNKNOWN;
            
        }

        /// <summary>
        /// Relies on a class named BriviNia.Meters.&lt;Model&gt;Parser with a public
        /// ParseBasicInformationAccordingToModel method. The parser is expected to fill this
        /// instance; the returned object is not used. Failures are only logged.
        /// </summary>
        internal void               ParseAccordingTo(Meter.MeterModel model)
        {
            try
            {
                // Assembly.GetType returns null when no type of that name exists, for example for
                // UNKNOWN unless an UNKNOWNParser is defined; CreateInstance then throws and the
                // catch logs it.
                Type parser = Assembly.GetExecutingAssembly().GetType("BriviNia.Meters." + model.ToString() + "Parser");
                Object parserObject = Activator.CreateInstance(parser);
                MeterBasicInformation basicInformation =
                    (MeterBasicInformation)parser.InvokeMember("ParseBasicInformationAccordingToModel",
                                                                BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod,
                                                                null,
                                                                parserObject,
                                                                new object[] { this });
            }
            catch(Exception e)
            {
                ProgramLog.LogError("Exception: " + e.Message + "\n" + e.StackTrace);
            }
        }
    }
}
