/*
 * Loads an ETC XML export, works out a meter model from its root element name and TESTDEVICE type,
 * and hands the document to a parser for that model. ParseFile refuses a file whose etcversion is
 * below ETCFileVersion: it records the version, sets etcFileNeedUpdate and returns null. Most
 * models use a parser class found by reflection, which gets this instance's
 * ProvideLanguageDataHandler; its result is wrapped with its IsDeviceNodeIdRepeatInETCFile flag.
 * GMSTsmart documents go to GMSTsmartParser instead. Any failure gives null rather than an
 * exception.
 */
using System;
using System.Xml;
using System.IO;
using BriviNia.Meters;
using BriviNia.Meters.Parsers.ETC;
using Helpers;

using System.Windows.Forms;

using System.Reflection;

namespace BriviNia.DataProviders
{
    public class ETCParser
    {
        public ETCParserBase.ProvideLanguageData ProvideLanguageDataHandler;

        /// <summary>
        /// This is the lowest export version accepted. System.Version reads "01.50.00" as 1.50.0,
        /// so a file stating "1.49" compares lower and is refused.
        /// </summary>
        public System.Version ETCFileVersion
        {
            get
            {
                return new Version("01.50.00");
            }
        }

        /// <summary>
        /// Set only on the too-old path and never cleared here. After one refused file it stays
        /// true for later calls on the same instance.
        /// </summary>
        public bool etcFileNeedUpdate { get; private set; }
        public string etcFileVersion { get; private set; }

        public MemoryStructureWrapper ParseFile(string filePath)
        {
            try
            {
                if (!File.Exists(filePath))
                {
                    return null;
                }
                else
                {
                    Logger.LogText("parsefile: file exists");
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(filePath);

                    Meter.MeterModel model = Meter.MeterModel.UNKNOWN;

                    // The version is read from the document's last child node, not from
                    // DocumentElement. A missing etcversion attribute throws, and the outer catch
                    // returns null.
                    if (new System.Version(xmlDoc.LastChild.Attributes["etcversion"].Value) < this.ETCFileVersion)
                    {
                        this.etcFileNeedUpdate = true;
                        this.etcFileVersion = xmlDoc.LastChild.Attributes["etcversion"].Value;
                        return null;
                    }
                    try
                    {
                        // RetrieveTesterModel catches its own errors too. A failure here leaves
                        // model as UNKNOWN, which ends in a null result.
                        model = this.RetrieveTesterModel(xmlDoc);
                    }
                    catch (Exception e) { Logger.LogText("ETCParser:ParseFile:TakeModel " + e.Message); }
                    try
                    {
                        // S3 files are parsed with the S4 parser class.
                        if (Meter.MeterModel.SecutestS3 == model)
                            model = Meter.MeterModel.SecutestS4; // if this is s3 metermodel make it s4 to fit our parser
                    }
                    catch (Exception e) { Logger.LogText("ETCParser:ParseFile:s3 " + e.Message); }
                    try
                    {
                        if (Meter.MeterModel.SecutestS2 == model)
                            model = Meter.MeterModel.SecutestS2;
                    }
                    catch(Exception e){ Logger.LogText("ETCParser:ParseFile:s2 " + e.Message);}
                    try
                    {
                        // PSI files are parsed with the S2 parser class.
                        if (Meter.MeterModel.SecutestPSI == model)
                            model = Meter.MeterModel.SecutestS2;
                    }
                    catch(Exception e){ Logger.LogText("ETCParser:ParseFile:psi " + e.Message);}
                    // UNKNOWN and GMSTsmart leave the switch. Every other model returns from
                    // inside the default case, so only those two reach the code after the switch.
                    switch (model)
                    {
                        case Meter.MeterModel.UNKNOWN:
                            break;
                        case Meter.MeterModel.GMSTsmart:
                            break;
                        default:
                            try
                            {
                                ETCParserBase tmpParser = null;
                                // The class name comes from the model name; for example,
                                // SecutestS4 looks for
                                // BriviNia.Meters.Parsers.ETC.SecutestS4ETCParser. A model with no
                                // such class gives a null type, and the case returns null.
                                Type classType = Assembly.GetExecutingAssembly().GetType("BriviNia.Meters.Parsers.ETC." + model.ToString() + "ETCParser");
                                if (classType != null)
                                {
                                    tmpParser = (ETCParserBase)Activator.CreateInstance(classType);
                                }

                                if (tmpParser != null)
                                {
                                    // The caller's language data callback is passed on to the
                                    // chosen parser before ParseDocument runs.
                                    tmpParser.ProvideLanguageDataHandler = this.ProvideLanguageDataHandler;
                                    // IsDeviceNodeIdRepeatInETCFile is read after ParseDocument
                                    // has run on this parser.
                                    return new MemoryStructureWrapper(tmpParser.ParseDocument(xmlDoc), tmpParser.IsDeviceNodeIdRepeatInETCFile);
                                }
                            }
                            catch (Exception e) { Logger.LogText("ETCParser:ETCParserBase:parse " + e.Message); }
                            return null;
                    }

                    if (model == Meter.MeterModel.GMSTsmart)
                    {
                        GMSTsmartParser parser = new GMSTsmartParser();
                        return new MemoryStructureWrapper(parser.ParseXML(xmlDoc), null);
                    }
                    // Only an UNKNOWN model reaches this line.
                    Logger.LogText("no such meter name");
                }
                return null;
            }
            catch (Exception e){ Logger.LogError(e);}
            return null;
        }

        /// <summary>
        /// Maps the root element name to a model. A SECUTEST root is split further by the type
        /// attribute of its TESTDEVICE child. Any exception, such as a TESTDEVICE without a type
        /// attribute, is logged and gives UNKNOWN.
        /// </summary>
        private Meter.MeterModel RetrieveTesterModel(XmlDocument document)
        {
            try
            {
                Meter.MeterModel model = Meter.MeterModel.UNKNOWN;

                if (document != null)
                {
                    switch (document.DocumentElement.Name)
                    {
                        case "GMSTsmart":
                            model = Meter.MeterModel.GMSTsmart;
                            break;
                        case "PROFITEST_M":
                            model = Meter.MeterModel.Profitest;
                            break;
                        case "SECUTEST_PSI":
                            model = Meter.MeterModel.SecutestPSI;
                            break;
                        case "SECULIFE_ST":
                            model = Meter.MeterModel.SeculifeST;
                            break;
                        case "SECUTEST":
                            // This uses the absolute path /SECUTEST/TESTDEVICE. A SECUTEST file
                            // with no such element is treated as S4.
                            XmlNode testDevice = document.DocumentElement.SelectSingleNode("/" + document.DocumentElement.Name + "/TESTDEVICE");
                            if (testDevice != null)
                            {
                                // A type containing "Secutest SIII" in any letter case gives
                                // SecutestS2, so SIII devices use the S2 parser, not the S3-to-S4
                                // mapping in ParseFile. The S2 and SII tests below match case
                                // exactly, while the SIII and S4 tests ignore case.
                                if (testDevice.Attributes["type"].Value.ToLower().Contains("Secutest SIII".ToLower()))
                                {
                                    return Meter.MeterModel.SecutestS2;
                                }
                                else if (testDevice.Attributes["type"].Value.Contains("Secutest S2") || testDevice.Attributes["type"].Value.Contains("Secutest SII"))
                                {
                                    return Meter.MeterModel.SecutestS2;
                                }
                                else if (testDevice.Attributes["type"].Value.ToLower().Contains("SecuTest S4".ToLower()))
                                {
                                    return Meter.MeterModel.SecutestS4;
                                }
                                else if (testDevice.Attributes["type"].Value.Equals(string.Empty) || testDevice.Attributes["type"].Value.Equals("ndef"))
                                {
                                    return Meter.MeterModel.SecutestS4;
                                }
                                else
                                {
                                    return Meter.MeterModel.UNKNOWN;
                                }

                            }
                            else
                            {
                                return Meter.MeterModel.SecutestS4;
                            }
                        case "SECULIFE_SR":
                            model = Meter.MeterModel.SeculifeSR;
                            break;
                        case "PROFITEST_204":
                            model = Meter.MeterModel.Profitest204;
                            break;
                        default:
                            break;
                    }
                    return model;
                }
                return Meter.MeterModel.UNKNOWN;
            }
            catch (Exception Ex)
            {
                ProgramLog.LogError("ETC Parser RetrieveMeterModel Error\n" + Ex.Message + "\n" + Ex.Source);
                return Meter.MeterModel.UNKNOWN;
            }
        }
    }
}
