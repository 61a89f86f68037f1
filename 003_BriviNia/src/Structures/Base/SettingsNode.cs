/*
 * Recursive tree of named, numbered settings; Childs starts as an empty list, so children can be
 * added at once.
 */
using System.Collections.Generic;

namespace BriviNia.Structures.Base
{
    public class SettingsNode
    {
        public string Name { get; set; }
        public int Id { get; set; }
        public List<SettingsNode> Childs { get; set; }

        public SettingsNode()
        { 
            Childs = new List<SettingsNode>();
        }
    }
}
