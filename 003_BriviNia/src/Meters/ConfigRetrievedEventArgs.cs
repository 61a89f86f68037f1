/*
 * Event data that carries one StructureConfig, set by the constructor and replaceable through the
 * Config setter, even with null.
 */
using System;
using BriviNia.Structures.Base;

namespace BriviNia.Meters
{
    public class ConfigRetrievedEventArgs : EventArgs
    {
        private StructureConfig _config;

        public StructureConfig Config
        {
            get
            {
                return _config;
            }

            set
            {
                _config = value;
            }
        }

        public ConfigRetrievedEventArgs(StructureConfig config)
        { 
            _config = config;
        }
    }
}
