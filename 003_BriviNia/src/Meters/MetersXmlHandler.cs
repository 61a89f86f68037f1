/*
 * Reads meter configuration from one of three XML resources embedded in the assembly and answers
 * queries by selecting child elements named after Meter.MeterModel or Meter.InterfaceType values.
 * The constructor overload decides which resource is loaded, and so which queries can find their
 * elements. Lookups cover interfaces per model, models per interface or group bitmask, socket and
 * serial port defaults, detection patterns, bank and cell memory layout, display names and a
 * software version threshold. Each query walks the loaded document from its root on every call.
 * Several lookups require the named elements and attributes to exist and otherwise throw
 * NullReferenceException to the caller.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml;

using BriviNia.DataProviders;
using BriviNia.CommunicationHandlers.Sockets;
using BriviNia.Structures;
using BriviNia.CommunicationHandlers.Serial;

namespace BriviNia.Meters
{
    class MetersXmlHandler
    {
        /// <summary>
        /// Loaded once in the constructor and queried by every method except GetHeaderName.
        /// </summary>
        private XmlDocument                 _document;
        /// <summary>
        /// Set only by the string constructor; GetHeaderName reads it, so calling that method on an
        /// instance built another way throws NullReferenceException.
        /// </summary>
        private XmlNode _headerRoot;
                        
        public                              MetersXmlHandler()
        {
            _document = new XmlDocument();
            _document.Load(Assembly.GetExecutingAssembly().GetManifestResourceStream("BriviNia.Meters.Meters.xml"));
        }
        /// <summary>
        /// This overload loads the header-name resource and keeps its root element for
        /// GetHeaderName.
        /// </summary>
        public                              MetersXmlHandler(string headersName)
        {
            _document = new XmlDocument();
            _document.Load(Assembly.GetExecutingAssembly().GetManifestResourceStream("BriviNia.Meters.HeadersName.xml"));
            _headerRoot = _document.DocumentElement;
        }

        /// <summary>
        /// Choosing this overload is what selects the last-software-version resource.
        /// </summary>
        public                              MetersXmlHandler(bool LastSoftVersion)
        {
            _document = new XmlDocument();
            _document.Load(Assembly.GetExecutingAssembly().GetManifestResourceStream("BriviNia.Meters.MetersLastSoftwareVersion.xml"));
        }

        public string GetHeaderName(string idn)
        {
            // idn is evaluated as an XPath relative to the root, so a plain element name selects a
            // direct child; a name with no match gives an empty string.
            XmlNode header = _headerRoot.SelectSingleNode(idn);
            if (header != null)
                return header.Attributes["value"].Value;
            return "";
        }

        public List<Meter.InterfaceType>
                                            ListOfInterfacesForMeterModel(Meter.MeterModel model)
        {
            List<Meter.InterfaceType> interfaces = new List<Meter.InterfaceType>();

            // Each child element of <Model>/Interfaces names one interface; the element name must
            // match a Meter.InterfaceType member exactly, since Enum.Parse here is case-sensitive
            // and throws ArgumentException otherwise.
            foreach (XmlNode node in _document.DocumentElement.SelectSingleNode(model.ToString()).SelectSingleNode("Interfaces").ChildNodes)
            {
                Meter.InterfaceType nodeInterface = (Meter.InterfaceType)Enum.Parse(typeof(Meter.InterfaceType), node.Name);
                interfaces.Add(nodeInterface);
            }
            return interfaces;
        }

        public string                       GetNameMeter (Meter.MeterModel model)
        {
            // Display names sit under one shared meterName element, with one child per model
            // carrying a value attribute.
            return _document.DocumentElement.SelectSingleNode("meterName").SelectSingleNode(model.ToString()).Attributes["value"].Value;
        }

        public string                       RetrieveMeterRegexRule(Meter.MeterModel model)
        {
            XmlNode regexNode = _document.DocumentElement.SelectSingleNode(model.ToString());
            if (regexNode != null)
                return regexNode.Attributes["regex"].Value;
            return string.Empty;
        }
        public string                       RetrieveMeterIgnoreRegexRule(Meter.MeterModel model)
        {
            XmlNode regexNode = _document.DocumentElement.SelectSingleNode(model.ToString());
            // Returns empty when the model element is absent or has at most one attribute.
            if (regexNode != null && regexNode.Attributes.Count > 1)
                return regexNode.Attributes["ignore_regex"].Value;
            return string.Empty;
        }

        public List<Meter.MeterModel>       ListOfMeterModelsForInterface(Meter.InterfaceType interfaceType)
        {
            List<Meter.MeterModel> models = new List<Meter.MeterModel>();

            foreach (XmlNode node in _document.DocumentElement.ChildNodes)
            {
                // Only root children containing Interfaces/<type> are parsed, so their element
                // names must be Meter.MeterModel members.
                if (node.SelectSingleNode("Interfaces/" + interfaceType.ToString()) != null)
                {
                    Meter.MeterModel nodeModel = (Meter.MeterModel)Enum.Parse(typeof(Meter.MeterModel), node.Name);
                    models.Add(nodeModel);
                }
            }

            return models;
        }
        public SocketSettings               RetrieverSocketSettings()
        {
            // Ports come from the value attributes of DefaultSocketSettings/TcpPort and UdpPort;
            // Convert.ToInt32 throws FormatException on non-numeric text.
            XmlNode root = _document.DocumentElement.SelectSingleNode("DefaultSocketSettings");
            
            SocketSettings settings = new SocketSettings();
            XmlNode tcpNode = root.SelectSingleNode("TcpPort");
            settings.TcpPort = Convert.ToInt32(tcpNode.Attributes["value"].Value.ToString());

            XmlNode udpNode = root.SelectSingleNode("UdpPort");
            settings.UdpPort = Convert.ToInt32(udpNode.Attributes["value"].Value.ToString());

            return settings;
        }

        /// <summary>
        /// True when every bit of flag is set in group. For example, group 6 (binary 110) with flag
        /// 2 gives 6 &amp; 2 = 2, true, while flag 1 gives 0, false. A flag of 0 always passes.
        /// </summary>
        bool HasGroupFlag(Fetcher.MeterGroup group, Fetcher.MeterGroup flag)
        {
            return (group & flag) == flag;
        }

        /// <summary>
        /// meterGroup is a bitmask of requested groups. A model is included when any of its Groups
        /// children has a value whose bits are all in the mask, so mask 3 takes models in group 1
        /// or 2 but not 4, and a group value of 0 matches any mask.
        /// </summary>
        public List<Meter.MeterModel>       ListOfMeterModelsForGroup(int meterGroup)
        {
            List<Meter.MeterModel> models = new List<Meter.MeterModel>();

            XmlElement root = _document.DocumentElement;
            Fetcher.MeterGroup flag = (Fetcher.MeterGroup)meterGroup;

            foreach (XmlNode node in root.ChildNodes)
            {
                XmlNode groups = node.SelectSingleNode("Groups");

                if (groups != null)
                {
                    foreach (XmlNode groupNode in groups.ChildNodes)
                    {
                        int groupValue;

                        // Non-numeric group values are skipped; a group element without a value
                        // attribute throws NullReferenceException.
                        if (int.TryParse(groupNode.Attributes["value"].Value, out groupValue))
                        {
                            if (HasGroupFlag(flag, (Fetcher.MeterGroup)groupValue))
                            {
                                Meter.MeterModel nodeModel = (Meter.MeterModel)Enum.Parse(typeof(Meter.MeterModel), node.Name);
                                models.Add(nodeModel);
                                break; //because the node can possess the same group a few times, break at first occurance
                            }
                        }
                    }
                }

            }

            return models;
        }

        public SerialPortSettings           RetrieveSerialPortSettings(Meter.MeterModel model)
        {
            // The model must define <Model>/Interfaces/SerialPort with BaudRate, Parity, DataBits
            // and StopBits children, each carrying a value attribute.
            XmlNode node = _document.DocumentElement.SelectSingleNode(model.ToString() + "/Interfaces/SerialPort");

            SerialPortSettings settings
                = new SerialPortSettings();
            XmlNode baudRateNode = node.SelectSingleNode("BaudRate");
            settings.BaudRate = Convert.ToInt32(baudRateNode.Attributes["value"].Value.ToString());

            // Parity text is compared case-sensitively, and only Odd and Even are recognised; any
            // other text, Mark or Space included, becomes None.
            switch (node.SelectSingleNode("Parity").Attributes["value"].Value.ToString())
            {
                case "Odd":
                    settings.Parity = System.IO.Ports.Parity.Odd;
                    break;
                case "Even":
                    settings.Parity = System.IO.Ports.Parity.Even;
                    break;
                
                default:
                    settings.Parity = System.IO.Ports.Parity.None;
                    break;

            }

            // The baudRateNode variable is reused to hold the DataBits element.
            baudRateNode                = node.SelectSingleNode("DataBits");
            settings.DataBits           = Convert.ToInt32(baudRateNode.Attributes["value"].Value.ToString());
                

            // Any text other than Two, OnePointFive or None gives StopBits.One.
            switch (node.SelectSingleNode("StopBits").Attributes["value"].Value.ToString())
            {
                case "Two":
                    settings.StopBits = System.IO.Ports.StopBits.Two;
                    break;
                case "OnePointFive":
                    settings.StopBits = System.IO.Ports.StopBits.OnePointFive;
                    break;
                case "None":
                    settings.StopBits = System.IO.Ports.StopBits.None;
                    break;

                default:
                    settings.StopBits = System.IO.Ports.StopBits.One;
                    break;

            }
            // Handshake is not read from the XML: SeculifeDF alone uses RTS flow control, and
            // every other model uses none.
            settings.Handshake
                = (model == Meter.MeterModel.SeculifeDF) ? System.IO.Ports.Handshake.RequestToSend : System.IO.Ports.Handshake.None;

            return settings;
        }

        public List<String>                 RetrieveAvailableRegex(Meter.MeterModel model)
        {
            // UNKNOWN has no definition, so it returns an empty list, which RetrieveMeterModel
            // treats as no patterns to try.
            if (model == Meter.MeterModel.UNKNOWN)
                return new List<string>();

      

            ProgramLog.LogInfo("RetrieveAvailableRegex state:\nmodel: " + (model.ToString() ?? "NULL!!!") + "\ndocument: " + (_document != null ? "OK" + _document.InnerText.Length.ToString() : "NULL!") + "\nroot: " + ((_document != null && _document.DocumentElement != null) ? "OK, root name: " + _document.DocumentElement.Name : "NULL!!!"));

            // Patterns are the children of <Model>/RegexGroup; when that element is missing, the
            // method returns an empty list rather than throwing.
            XmlNode regexNodeGroup = _document.DocumentElement.SelectSingleNode(model.ToString() + "/RegexGroup");
            ProgramLog.LogInfo("Regex state for " + model.ToString() + " " + (regexNodeGroup != null ? "OK " + regexNodeGroup.Name : "NULL!!"));

            List<String> regexPatterns = new List<string>();
            // iter counts child elements only to label log entries for children that have no
            // attributes.
            int iter = 0;
            if (regexNodeGroup != null)
            {
                foreach (XmlNode regexNode in regexNodeGroup != null ? regexNodeGroup.ChildNodes : null)
                {
                    ProgramLog.LogInfo(model.ToString() + " REGEX child:" + (regexNode != null ? regexNode.Name : "NULL!"));
                    //in new regex files, the attribute is called "value"
                    if (regexNode.Attributes["value"] != null)
                    {
                        regexPatterns.Add(regexNode.Attributes["value"].Value);
                    }
                    else if (regexNode.Attributes.Count >= 1)
                    {
                        //in case of a regex definition possessing more than one attribute inside the XML definition, fall back to the first occurance
                        regexPatterns.Add(regexNode.Attributes[0].Value);
                    }
                    else
                    {
                        ProgramLog.LogInfo("No regex value for " + model.ToString().ToUpper() + " step: " + iter.ToString());
                    }

                    iter++;
                }
            }
            return regexPatterns;
        }

        /// <summary>
        /// Fills config only when &lt;Model&gt;/MemoryStructures/BANKSANDCELLS exists, otherwise
        /// leaving the caller's values untouched; when it exists, all four attributes must be
        /// present and hold integers.
        /// </summary>
        public void InitializeBankAndCellsConfig(Meter.MeterModel model, BanksAndCellsConfig config)
        {
            XmlNode bankCellConfig =
                _document.DocumentElement.SelectSingleNode(model.ToString() + "/MemoryStructures/BANKSANDCELLS");
            if (bankCellConfig != null)
            {
                config.UserStartIndex = Convert.ToInt32(bankCellConfig.Attributes["userStartIndex"].Value.ToString());
                config.ProtocolStartIndex =
                    Convert.ToInt32(bankCellConfig.Attributes["protocolStartIndex"].Value.ToString());
                config.NumberOfBanks = Convert.ToInt32(bankCellConfig.Attributes["banks"].Value.ToString());
                config.NumberOfCellsInBank = Convert.ToInt32(bankCellConfig.Attributes["cells"].Value.ToString());
            }
        }

        public bool CheckSoftwareVersion(Meter.MeterModel model,  string SoftVersion)
        {
            // The threshold is read from softVersion/<Model> in whichever document this instance
            // loaded, before the null check on SoftVersion.
            XmlNode mod = _document.DocumentElement.SelectSingleNode("softVersion")
                .SelectSingleNode(model.ToString());
            if (SoftVersion != null)
            {
                float SoftVersionNo;
                // Both versions are parsed as floats with the invariant culture, so the decimal
                // separator is a period; for example, 1.2 against a document value of 1.5 returns
                // true.
                bool chx =
                    float.TryParse(SoftVersion, System.Globalization.NumberStyles.Any,
                        CultureInfo.InvariantCulture, out SoftVersionNo);


                float SoftVersionNoDoc;
                bool chd =
                    float.TryParse(mod.Attributes["value"].Value, System.Globalization.NumberStyles.Any,
                        CultureInfo.InvariantCulture, out SoftVersionNoDoc);

                // Both parses must succeed; an unparseable value on either side yields false, as
                // does a device version equal to or above the document value.
                if (chx & chd)
                {
                    if (SoftVersionNo < SoftVersionNoDoc)
                    {
                        
                        return true;
                    }
                }
            }
            return false;

        }

        public bool CheckIsBarcode(Meter.MeterModel model, string SoftVersion)
        {
            return false;
        }
    }
}
