/*
 * Holds one selectable option of a SeculifeSR test setting as parallel Keys and Values lists,
 * where the entry at an index in one pairs with the same index in the other. GetKey and GetValue
 * map between them by the first match and return null when absent; both lists must be set first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriviNia.Meters.Extensions.SeculifeSR
{
  public class OptionItem
  {
    public SeculifeSRConfigurator.AvailableTests TestType { get; private set; }
    public OptionItem(SeculifeSRConfigurator.AvailableTests test)
    {
      TestType = test;
    }

    public string VisualRepresentation { get; set; }
    public List<string> Keys { get; set; }
    public List<string> Values { get; set; }

    public string GetKey(string value)
    {
      if (Values.Contains(value))
      {
        int index = Values.IndexOf(value);
        return Keys[index];
      }

      return null;
    }

    public string GetValue(string key)
    {
      if (Keys.Contains(key))
      {
        int index = Keys.IndexOf(key);
        return Values[index];
      }
      return null;
    }

    public bool isIterable { get; set; }
  }
}
