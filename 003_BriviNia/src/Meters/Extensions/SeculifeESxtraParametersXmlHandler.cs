using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;

namespace BriviNia.Meters.Extensions
{
    /// <summary>
    /// Class is managing xml file with SeculifeESxtra commands and results.
    /// </summary>
    class SeculifeESxtraParametersXmlHandler
    {

        private XmlDocument _document;

        public SeculifeESxtraParametersXmlHandler()
        {
            _document = new XmlDocument();
            // The resource name is the default namespace plus the folder path of the embedded XML
            // file. Renaming or moving the file changes this name, and Load then fails inside the
            // constructor.
            _document.Load(Assembly.GetExecutingAssembly().GetManifestResourceStream("BriviNia.Meters.Extensions.SeculifeESxtra.SeculifeESxtraParameters.xml"));
        }

        /// <summary>
        /// Returns command for managing SeculifeESxtra
        /// </summary>
        /// <param name="parameter">Which configurable</param>
        /// <returns>Correct command</returns>
        internal string GetCommand(SeculifeESxtraConfigurator.ConfigurableParameters parameter)
        {
            try
            {
                // The command is looked up at Configurable/<enum name>, so every enum member name
                // must match an element name exactly. A missing element or "value" attribute
                // throws here, and the caller gets an empty string after the error is logged.
                string command = _document.DocumentElement.SelectSingleNode("Configurable").SelectSingleNode(parameter.ToString()).Attributes["value"].Value;
                return command;
            }
            catch (Exception exc)
            {
                ProgramLog.LogError(GetType().ToString() + "Command data could not be retrieved\n" + exc.StackTrace.ToString());
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns whether to given node is iterable
        /// </summary>
        /// <param name="node">XML node</param>
        /// <returns>True in case the node is iterable, otherwise false</returns>
        private bool IsIterable(XmlNode node)
        {
            try
            {
                // Only the exact text "1" counts as iterable. A missing attribute throws, and that
                // is treated as false.
                return node.Attributes["isIterable"].Value == "1";
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Retrieves defualt parameter from xml file
        /// </summary>
        /// <param name="parameter">Parameter whose default value should be retrieved</param>
        /// <returns>Default value of given parameter</returns>
        internal string RetrieveDefaultParameter(SeculifeESxtraConfigurator.ConfigurableParameters parameter)
        {
            try
            {
                XmlNode parameterNode = _document.DocumentElement.SelectSingleNode("Configurable").SelectSingleNode(parameter.ToString());
                // A parameter with no listed values has no default, so an empty string is
                // returned.
                if (parameterNode.ChildNodes.Count == 0)
                {
                    return string.Empty;
                }
                XmlNode firstChild = parameterNode.ChildNodes[0];
                // The default is always the first child. For a range it is the lower bound, so
                // min="5" max="20" gives "5".
                if (IsIterable(firstChild))
                {
                    return firstChild.Attributes["min"].Value;
                }
                return firstChild.Attributes["value"].Value;
            }
            catch (Exception exc)
            {
                ProgramLog.LogError(GetType().ToString() + "List of parameter values could not be retrieved\n" + exc.StackTrace.ToString());
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns set of values for given parameters
        /// </summary>
        /// <param name="parameter">Parameter whose list of possible values should be retrieved</param>
        /// <returns>List of possible values ordered as Key-ID and Value-Value</returns>
        internal Dictionary<string, string> RetrieveListOfValues(SeculifeESxtraConfigurator.ConfigurableParameters parameter)
        {
            try
            { 
                Dictionary<string, string> result = new Dictionary<string, string>();
                // Each child is cast to XmlElement. A comment or text node among the children
                // throws, and the whole list comes back empty.
                foreach (XmlElement element in _document.DocumentElement.SelectSingleNode("Configurable").SelectSingleNode(parameter.ToString()).ChildNodes)
                {
                    if (IsIterable(element))
                    {
                        // A range expands to keys that equal their values, so min="1" max="3" adds
                        // "1"->"1", "2"->"2", "3"->"3". If min is greater than max, nothing is
                        // added.
                        int min = int.Parse(element.Attributes["min"].Value);
                        int max = int.Parse(element.Attributes["max"].Value);
                        for (int i = min; i <= max; i++)
                        {
                            if (!result.ContainsKey(i.ToString()))
                            {
                                result.Add(i.ToString(), i.ToString());
                            }
                        }
                    }
                    else
                    {
                        string value = element.Attributes["value"].Value;
                        string id = element.Attributes["id"].Value;
                        // Keys are taken from the first occurrence, so a later entry with a
                        // duplicate id or number is ignored.
                        if (!result.ContainsKey(id))
                        {
                            result.Add(id, value);
                        }
                    }
                }
                return result;
            }
            catch (Exception exc)
            {
                // Any failure throws away the entries gathered so far and returns an empty
                // dictionary, not a partial one.
                ProgramLog.LogError(GetType().ToString() + "List of parameter values could not be retrieved\n" + exc.StackTrace.ToString());
                return new Dictionary<string, string>();
            }
        }
    }
}
