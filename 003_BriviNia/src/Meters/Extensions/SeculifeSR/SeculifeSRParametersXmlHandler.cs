/*
 * Answers questions about SeculifeSR test parameters from an XML resource embedded in the
 * assembly, loaded once in the constructor. Under the root's Configurable element, each test has a
 * node whose value attribute is its command and whose child elements are fields. Each field lists
 * option nodes that are either fixed id/value pairs or, with isIterable set to 1, integer ranges
 * given by min and max. The methods find a test node by its enum name, then a field by name, and
 * validate, translate, list or default values against its options.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using BriviNia.Meters;

namespace BriviNia.Meters.Extensions.SeculifeSR
{
  public class SeculifeSRParametersXmlHandler
  {
    private XmlDocument _document;

    public SeculifeSRParametersXmlHandler()
    {
      _document = new XmlDocument();
      // The resource name is fixed; a missing resource or malformed XML makes the constructor
      // throw.
      _document.Load(Assembly.GetExecutingAssembly().GetManifestResourceStream("BriviNia.Meters.Extensions.SeculifeSR.SeculifeSRParameters.xml"));
    }

    /// <summary>
    /// Returns a formated string with all keys needed to start a test with given parameters for the meter.
    /// </summary>
    /// <param name="test">Test to be started.</param>
    /// <returns></returns>
    internal string GetCommand(SeculifeSRConfigurator.AvailableTests test)
    {
      try
      {
        // The command is the value attribute of the test's node; a missing node or attribute is
        // logged and gives an empty string.
        string command = this._document.DocumentElement.SelectSingleNode("Configurable").SelectSingleNode(test.ToString()).Attributes["value"].Value;
        return command;
      }
      catch (Exception ex)
      {
        ProgramLog.LogError(this.GetType().ToString() + "Command data could not be retrieved\n" + ex.StackTrace.ToString());
        return string.Empty;
      }
    }

    /// <summary>
    /// True only for an isIterable attribute equal to "1". A missing attribute, or a node without
    /// attributes such as a comment, makes the lookup throw and yields false.
    /// </summary>
    private bool IsIterable(XmlNode node)
    {
      try
      {
        var iterable = node.Attributes["isIterable"].Value == "1" ? true : false;
        return iterable;
      }
      catch (Exception)
      {
        return false;
      }
    }

    /// <summary>
    /// Returns the right value taking into consideratio the field parameter, test type and value given.
    /// </summary>
    /// <param name="test">Test for the current operation.</param>
    /// <param name="field">Fields name of the value to be watch for.</param>
    /// <param name="value">Value given to compare with the data.</param>
    /// <returns></returns>
    internal string TranslateValueForField(SeculifeSRConfigurator.AvailableTests test, string field, string value)
    {
      // Limit values pass through untranslated, matching ValidateField.
      if (field.Equals("Limit")) return value;

      string visualRepresentation = string.Empty;
      // There is no try/catch here, so an unknown test or field throws to the caller.
      XmlNode root = this._document.DocumentElement.SelectSingleNode("Configurable").SelectSingleNode(test.ToString());
      if (root.ChildNodes.Count == 0)
      {
        // No parameters for this test.
        return string.Empty;
      }
      else
      {
        XmlNode optionsNode = root.SelectSingleNode(field);
        // Options are tried in document order, and the first match decides. A range option returns
        // the value unchanged when it parses to an integer from min to max inclusive. A fixed
        // option returns its value attribute when the input equals its id or value; for example,
        // an option with id "On" and value "1" turns "On" into "1".
        foreach (XmlNode node in optionsNode.ChildNodes)
        {
          if (this.IsIterable(node))
          {
            int min = int.Parse(node.Attributes["min"].Value);
            int max = int.Parse(node.Attributes["max"].Value);
            int valueToInteger = -1;
            if (int.TryParse(value, out valueToInteger) == false || valueToInteger < min || valueToInteger > max) continue;
            else return value;
          }
          else
          {
            string fieldId = node.Attributes["id"].Value;
            string fieldValue = node.Attributes["value"].Value;
            if (value == fieldId || value == fieldValue) return node.Attributes["value"].Value;            
          }
        }
      }

      // No option matched, so the result is an empty string.
      return visualRepresentation;
    }

    /// <summary>
    /// Reverse of TranslateValueForField: returns the id of the first fixed option whose id or
    /// value equals the input. Range options are skipped, so a plain number inside a range gives an
    /// empty string, as does an unknown input.
    /// </summary>
    internal string GetFieldValueById(SeculifeSRConfigurator.AvailableTests test, string field, string value)
    {
      string visualRepresentation = string.Empty;
      XmlNode root = this._document.DocumentElement.SelectSingleNode("Configurable").SelectSingleNode(test.ToString());
      if (root.ChildNodes.Count == 0)
      {
        // No parameters for this test.
        return string.Empty;
      }
      else
      {
        XmlNode optionsNode = root.SelectSingleNode(field);
        foreach (XmlNode node in optionsNode.ChildNodes)
        {
          if (!this.IsIterable(node))
          {
            string fieldId = node.Attributes["id"].Value;
            string fieldValue = node.Attributes["value"].Value;
            if (value == fieldId || value == fieldValue) return node.Attributes["id"].Value;
          }
        }
      }

      return visualRepresentation;
    }

    /// <summary>
    /// True when the value fits any option of the field: a fixed id or value, or an integer within
    /// a range with both ends included, so 10 fits min 1, max 10. A test with no fields, an unknown
    /// field or a read error gives false, and the error is logged.
    /// </summary>
    internal bool ValidateField(SeculifeSRConfigurator.AvailableTests test, string field, string value)
    {
      if (field.Equals("Limit"))
      {
        return true; // No validation for Limit. This should be premaped with what the handler is supossed to send.
      }

      bool result = false;
      try
      {
        XmlNode root = this._document.DocumentElement.SelectSingleNode("Configurable").SelectSingleNode(test.ToString());
        if (root.ChildNodes.Count == 0)
        {
          // No parameters for this test.
          return false;
        }
        else
        {
          XmlNode optionsNode = root.SelectSingleNode(field);
          foreach (XmlNode node in optionsNode.ChildNodes)
          {
            if (this.IsIterable(node))
            {
              int min = int.Parse(node.Attributes["min"].Value);
              int max = int.Parse(node.Attributes["max"].Value);
              int valueToInteger = -1;
              if (int.TryParse(value,out valueToInteger) == false || valueToInteger < min || valueToInteger > max) continue;
              else return true;
            }
            else
            {
              string fieldId = node.Attributes["id"].Value;
              string fieldValue = node.Attributes["value"].Value;
              if (value == fieldId || value == fieldValue) return true;
            }
          }
        }

      }
      catch (Exception ex)
      {
        ProgramLog.LogError(this.GetType().ToString() + "\nList of parameter values could not be retrieved\n" + ex.StackTrace.ToString());
      }

      return result;
    }

    /// <summary>
    /// Returns a list of strings with possible values to use according to in the xml given for the rquested test.
    /// </summary>
    /// <param name="test">Test requested.</param>
    /// <returns></returns>
    internal List<OptionItem> GetOptionsFor(SeculifeSRConfigurator.AvailableTests test, string field)
    {
      List<OptionItem> listOfValues = new List<OptionItem>();

      try
      {
        XmlNode root = this._document.DocumentElement.SelectSingleNode("Configurable").SelectSingleNode(test.ToString());
        if (root.ChildNodes.Count == 0)
        {
          // No parameters for this test.
          return listOfValues;
        }
        else
        {
          XmlNode optionsNode = root.SelectSingleNode(field);
          foreach (XmlNode node in optionsNode.ChildNodes)
          {
            // Creates one OptionItem per option node. A range is expanded into keys and values
            // from min up to max - 1, so min 1, max 4 gives 1, 2, 3, while VisualRepresentation
            // shows both bounds.
            if (this.IsIterable(node))
            {
              int min = int.Parse(node.Attributes["min"].Value);
              int max = int.Parse(node.Attributes["max"].Value);
              OptionItem option = new OptionItem(test);
              option.Keys = new List<string>();
              option.Values = new List<string>();
              for (int i = min; i < max; i++)
              {
                option.Keys.Add(i.ToString());
                option.Values.Add(i.ToString());
              }
              listOfValues.Add(option);
              option.isIterable = true;
              option.VisualRepresentation = "MIN:" + min.ToString() + " | MAX:" + max.ToString();
            }
            else
            {
              // A fixed option shows its id and pairs it with its value attribute, so GetValue on
              // the item maps the id to that value.
              OptionItem option = new OptionItem(test);
              option.Keys = new List<string>();
              option.Values = new List<string>();
              option.isIterable = false;
              option.Keys.Add(node.Attributes["id"].Value);
              option.Values.Add(node.Attributes["value"].Value);
              option.VisualRepresentation = node.Attributes["id"].Value;
              listOfValues.Add(option);
            }
          }
        }
      }
      catch (Exception ex)
      {
        // On an error, the options gathered before it are still returned.
        ProgramLog.LogError(this.GetType().ToString() + "\nList of parameter values could not be retrieved\n" + ex.StackTrace.ToString());
      }

      return listOfValues;
    }

    /// <summary>
    /// The default is the field's first option: its min for a range, its value attribute otherwise.
    /// A field with no option nodes, or any other lookup error, is logged and gives an empty
    /// string.
    /// </summary>
    internal string RetrieveDefaultParameter(SeculifeSRConfigurator.AvailableTests test, string field)
    {
      try
      {
        XmlNode root = this._document.DocumentElement.SelectSingleNode("Configurable").SelectSingleNode(test.ToString());
        if (root.ChildNodes.Count == 0)
        {
          // No parameters for this test.
          return string.Empty;
        }
        else
        {
          XmlNode firstOption = root.SelectSingleNode(field);
          XmlNode node = firstOption.ChildNodes[0];
          if (this.IsIterable(node))
          {
            return node.Attributes["min"].Value;
          }
          else
          {
            return node.Attributes["value"].Value;
          }
        }
      }
      catch (Exception ex)
      {
        ProgramLog.LogError(this.GetType().ToString() + "\nList of parameter values could not be retrieved\n" + ex.StackTrace.ToString());
        return string.Empty;
      }
    }
  }
}
