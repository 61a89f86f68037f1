/*
 * Maps string ids to test types and result identificators using an XML table embedded in the
 * assembly. The constructor loads that resource and keeps the first top-level element whose type
 * attribute equals the model name, and each lookup then scans only that element's children. A
 * child whose type attribute names a test type holds elements pairing an id attribute with a field
 * attribute. Field names that are not ResultIdentificator members come back as Unknown.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using BriviNia.Structures.Base;
using System.Reflection;
using System.IO;

namespace BriviNia.Meters.Parsers
{
    public class FieldIdLinker
    {
        /// <summary>
        /// Stays null when no top-level element's type matches the model name.
        /// </summary>
        protected XmlNode _testerNode;

        /// <summary>
        /// Leaves _testerNode null, so a derived class must assign it before any lookup.
        /// </summary>
        protected FieldIdLinker() { }

        public FieldIdLinker(Meter.MeterModel model)
        {
            XmlDocument LinksTemplates = new XmlDocument();

            Stream TemplatesStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("BriviNia.Meters.Parsers.TableFieldLinks.xml");
            LinksTemplates.Load(TemplatesStream);

            foreach (XmlNode node in LinksTemplates.DocumentElement)
            {
                // Compares against the model's enum member name, case-sensitively, and stops at
                // the first match, so later entries for the same model are ignored.
                if (node.Attributes["type"].Value == model.ToString())
                {
                    _testerNode = node;
                    break;
                }
            }
        }

        /// <summary>
        /// Takes the first child whose id equals id; an unknown type name and a missing id both
        /// give Unknown, because IsDefined is checked before Enum.Parse.
        /// </summary>
        public MemoryStructure.TestType GetMeasurementType(string id)
        {
            foreach (XmlNode node in _testerNode)
            {
                if (node.Attributes["id"].Value == id)
                {
                    string type = node.Attributes["type"].Value;
                    if (!Enum.IsDefined(typeof(MemoryStructure.TestType), type))
                    {
                        return MemoryStructure.TestType.Unknown;
                    }
                    else
                    {
                        return (MemoryStructure.TestType)Enum.Parse(typeof(MemoryStructure.TestType), type);
                    }
                }
            }

            return MemoryStructure.TestType.Unknown;
        }

        /// <summary>
        /// Merges every child group whose type equals testType, not only the first.
        /// </summary>
        public Dictionary<string, MemoryStructure.ResultIdentificator> GetRawLinks(MemoryStructure.TestType testType)
        {
            Dictionary<string, MemoryStructure.ResultIdentificator> rawLinks = new Dictionary<string, MemoryStructure.ResultIdentificator>();

            foreach (XmlNode node in _testerNode)
            {
                if (node.Attributes["type"].Value == testType.ToString())
                {
                    foreach (XmlElement childNode in node.ChildNodes)
                    {
                        string fieldValue = childNode.Attributes["field"].Value;

                        // The first occurrence of an id wins; skipping repeats keeps
                        // Dictionary.Add from throwing on a duplicate key.
                        if (rawLinks.ContainsKey(childNode.Attributes["id"].Value))
                        {
                            continue;
                        }

                        // An id with an unrecognised field name is still recorded, mapped to
                        // Unknown.
                        if (!Enum.IsDefined(typeof(MemoryStructure.ResultIdentificator), fieldValue))
                        {
                            rawLinks.Add(childNode.Attributes["id"].Value, MemoryStructure.ResultIdentificator.Unknown);
                        }
                        else
                        {
                            rawLinks.Add(childNode.Attributes["id"].Value, (MemoryStructure.ResultIdentificator)Enum.Parse(typeof(MemoryStructure.ResultIdentificator), fieldValue));    
                        }
                    }
                }
            }

            return rawLinks;
        }

        /// <summary>
        /// Returns the field of the first matching id across matching groups, in document order, or
        /// Unknown when none matches.
        /// </summary>
        public MemoryStructure.ResultIdentificator GetResultId(MemoryStructure.TestType testType, string id)
        {
            foreach (XmlNode node in _testerNode)
            {
                if (node.Attributes["type"].Value == testType.ToString())
                {
                    foreach (XmlElement childNode in node.ChildNodes)
                    {
                        if (childNode.Attributes["id"].Value == id)
                        {
                            string fieldValue = childNode.Attributes["field"].Value;

                            if (!Enum.IsDefined(typeof(MemoryStructure.ResultIdentificator), fieldValue))
                            {
                                return MemoryStructure.ResultIdentificator.Unknown;
                            }
                            else
                            {
                                return (MemoryStructure.ResultIdentificator)Enum.Parse(typeof(MemoryStructure.ResultIdentificator), fieldValue);
                            }
                        }
                    }
                }
            }

            return MemoryStructure.ResultIdentificator.Unknown;
        }
    }
}
