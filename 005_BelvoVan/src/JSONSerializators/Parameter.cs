/*
 * Holds one name and value pair for the serialized Parameters list, with an optional prefix symbol
 * that stays empty unless given.
 */
namespace BelvoVan.JSONSerializators
{
   class Parameter
    {
        public string Name = "";
        public string Value = "";
        public string Prefix = "";
        public Parameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public Parameter(string name, string value, string prefix)
        {
            Name = name;
            Value = value;
            Prefix = prefix;
        }
    }
}
