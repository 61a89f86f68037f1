/*
 * Loads an embedded XML resource of meter parameters once, at construction, and answers lookups
 * keyed by the name of a configurator enum value. Each lookup goes from the root element to its
 * "Configurable" child, then to the child named after the enum member, and reads that node's
 * attributes or its children's. Failures are logged and returned as an empty string or an empty
 * dictionary instead of being thrown.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using BriviNia.Meters;
using BriviNia.Meters.Extensions;
using System.IO;
using System.Reflection;

namespace BriviNia.Meters.Extensions
{
    internal class SeculifePS300ParametersXmlHandler
    {
        /// <summary>
        /// Parsed once in the constructor and only read afterwards by the lookup methods.
        /// </summary>
        private XmlDocument _document;

        #region Constructor

        internal SeculifePS300ParametersXmlHandler()
        {
            _document = new XmlDocument();
            XmlReaderSettings xmlSettings = new XmlReaderSettings();
            // Without this, comments would appear among ChildNodes, and the XmlElement cast in
            // RetrieveListOfValues or the first-child read in RetrieveDefaultParameter could hit a
            // comment node.
            xmlSettings.IgnoreComments = true;
            // The name must match the embedded resource exactly; an unmatched name gives a null
            // stream, and XmlReader.Create then throws, so construction fails.
            XmlReader xmlReader = XmlReader.Create(Assembly.GetExecutingAssembly().GetManifestResourceStream("BriviNia.Meters.Extensions.SeculifePS300.SeculifePS300Parameters.xml"), xmlSettings);
            _document.Load(xmlReader);
            xmlReader.Close();
            xmlSettings = null;
            xmlReader = null;
        }

        #endregion

        internal string GetCommand(SeculifePS300Configurator.ConfigurableParameters parameter)
        {
            try
            {                
                // A missing node or attribute gives null, and the chained access throws, which is
                // caught below.
                string command = _document.DocumentElement.SelectSingleNode("Configurable").SelectSingleNode(parameter.ToString()).Attributes["value"].Value;
                return command;
            }
            catch (Exception ex)
            {
                ProgramLog.LogError(GetType().ToString() + "Command data could not be retrieved\n" + ex.StackTrace.ToString());
                return string.Empty;
            }
        }

        internal  Dictionary<string, string> RetrieveListOfValues(SeculifePS300Configurator.ConfigurableParameters parameter)
        {
            try
            {
                Dictionary<string, string> listOfParameterValues = new Dictionary<string, string>();
                // Each child element is one selectable option, keyed by its "id" attribute and
                // carrying its "value" attribute.
                foreach (XmlElement tempNode in _document.DocumentElement.SelectSingleNode("Configurable").SelectSingleNode(parameter.ToString()).ChildNodes)
                {
                    string tempNodeValue = tempNode.Attributes["value"].Value;
                    string tempNodeId = tempNode.Attributes["id"].Value;

                    // The first occurrence of an id wins. For example, children with id "1" and
                    // values "A" then "B" give {"1": "A"}.
                    if (!listOfParameterValues.ContainsKey(tempNodeId))
                    {
                        listOfParameterValues.Add(tempNodeId, tempNodeValue);
                    }
                }
                return listOfParameterValues;
            }
            catch (Exception ex)
            {
                ProgramLog.LogError(GetType().ToString() + "List of parameter values could not be retrieved\n" + ex.StackTrace.ToString());
                // An exception partway through the loop discards the entries already collected.
                return new Dictionary<string, string>();
            }
        }

        internal string RetrieveDefaultParameter(SeculifePS300Configurator.ConfigurableParameters parameter)
        {
            try
            {
                XmlNode xmlNode =  _document.DocumentElement.SelectSingleNode("Configurable").SelectSingleNode(parameter.ToString());
                // A parameter with no options returns an empty string without logging anything.
                if (xmlNode.ChildNodes.Count==0)
                {
                    return string.Empty;
                }
                // The first child in document order is taken as the default option.
                string defaultParameterValue = xmlNode.ChildNodes[0].Attributes["value"].Value;
                return defaultParameterValue;
            }
            catch (Exception ex)
            {
                ProgramLog.LogError(GetType().ToString() + "List of parameter values could not be retrieved\n" + ex.StackTrace.ToString());
                return string.Empty;
            }
        }
    }
}
