using System.Configuration;

namespace NortaTia.Properties
{
    /// <summary>
    /// The user's settings: the folder the XML files are saved to and the data editing switch
    /// ("True"/"False"). Both are read and written by name through the indexer as well.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings _defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return _defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string SaveFilePath
        {
            get { return (string)this["SaveFilePath"]; }
            set { this["SaveFilePath"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string IsEditOfDataEnabled
        {
            get { return (string)this["IsEditOfDataEnabled"]; }
            set { this["IsEditOfDataEnabled"] = value; }
        }
    }
}
