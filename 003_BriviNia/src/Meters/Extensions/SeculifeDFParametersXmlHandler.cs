/*
 * Loads an XML document embedded in the assembly once, in the constructor, and answers three kinds
 * of lookup from it for configurable parameters. Each lookup walks from the root to its
 * Configurable child, then to the child named after the enum value's text. Any exception is logged
 * with its stack trace and turned into an empty string or empty dictionary, so callers see a
 * missing value, not an exception.
 */
using System;
using System.Reflection;
using System.Xml;
using System.Collections.Generic;

namespace BriviNia.Meters.Extensions
{
    class SeculifeDFParametersXmlHandler
    {
        private XmlDocument _document;

        public SeculifeDFParametersXmlHandler()
        {
            _document = new XmlDocument();
            // Nothing here catches a load failure, so a missing resource or malformed XML stops
            // construction and reaches the caller.
            _document.Load(Assembly.GetExecutingAssembly().
                             GetManifestResourceStream("BriviNia.Meters.Extensions.SeculifeDF.SeculifeDFParameters.xml"));
        }

        internal string GetCommand(SeculifeDFConfigurator.ConfigurableParameters parameter)
        {
            try
            {
                // The command is the value attribute on the parameter element itself, not on any
                // of its children.
                return _document.DocumentElement.SelectSingleNode("Configurable").SelectSingleNode(parameter.ToString()).Attributes["value"].Value;
            }
            catch (Exception e)
            {
                ProgramLog.LogError(GetType().ToString() + "Command data could not be retrieved\n" + e.StackTrace.ToString());
                return String.Empty;
            }
        }

        internal Dictionary<string, string> RetrieveListOfValues(SeculifeDFConfigurator.ConfigurableParameters parameter)
        {
            try
            {
                Dictionary<string, string> listOfParameterValues = new Dictionary<string, string>();

                // Each child is cast to XmlElement, and a child that is not one throws, which
                // sends the whole call to the empty-dictionary path.
                foreach (XmlElement node in _document.DocumentElement.SelectSingleNode("Configurable").SelectSingleNode(parameter.ToString()).ChildNodes)
                {
                    string value = node.Attributes["value"].Value;
                    string id = node.Attributes["id"].Value;
                    // When two children share an id, the first one's value is kept and later ones
                    // are skipped.
                    if (!listOfParameterValues.ContainsKey(id))
                    {
                        listOfParameterValues.Add(id, value);
                    }
                }
                return listOfParameterValues;
            }
            catch (Exception e)
            {
                ProgramLog.LogError(GetType().ToString() + "List of parameter values could not be retrieved\n" + e.StackTrace.ToString());
                return new Dictionary<string, string>();
            }
        }

        internal string RetrieveDefaultParameter(SeculifeDFConfigurator.ConfigurableParameters parameter)
        {
            try
            {
                XmlNode parameterNode = _document.DocumentElement.SelectSingleNode("Configurable").SelectSingleNode(parameter.ToString());

                // The first child counts as the default, so its place in the XML decides it; an
                // element with no children gives an empty string.
                if (parameterNode.ChildNodes.Count == 0)
                {
                    return string.Empty;
                }
                else
                {
                    return parameterNode.ChildNodes[0].Attributes["value"].Value;
                }
            }
            catch (Exception e)
            {
                ProgramLog.LogError(GetType().ToString() + "List of parameter values could not be retrieved\n" + e.StackTrace.ToString());
                return string.Empty;
            }
        }
    }
}
