/*
 * Reads and writes application settings by the SettingKeys enum name; each write is saved
 * immediately, and reads return the value converted to text.
 */
using System;

namespace NortaTia.Components
{
    public class SettingsManager
    {
        public static string GetSettingValue(SettingKeys key)
        {
            return  Convert.ToString(Properties.Settings.Default[key.ToString()]);
        }

        public static void SetSettingValue(SettingKeys key, string value)
        {
            Properties.Settings.Default[key.ToString()] = value;
            Properties.Settings.Default.Save();
        }

    }
}
