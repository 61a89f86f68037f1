/*
 * Keeps the edit-of-data switch in application settings as "True" or "False" text and exposes it
 * to the UI as the translated TURN_ON and TURN_OFF labels. Reads turn the stored text into a label
 * and writes turn a chosen label back, so UI choices should come from GetCollectionOfNames.
 */
using System.Collections.Generic;

namespace NortaTia.Components
{
    public class IsEditOfDataEnabledSettingManager
    {
        public static string GetSettingValue()
        {
            var isEditOfDataEnabled =
                SettingsManager.GetSettingValue(SettingKeys.IsEditOfDataEnabled);
            // An empty setting is saved as False, and the empty text read here still translates to
            // TURN_OFF.
            if (string.IsNullOrEmpty(isEditOfDataEnabled))
            {
                SettingsManager.SetSettingValue(SettingKeys.IsEditOfDataEnabled, false.ToString());
            }

            return GetTranslation(isEditOfDataEnabled.ToLower());
        }

        public static void SetSettingValue(string value)
        {
            // Text matching neither label is ignored and the stored value stays unchanged.
            if (value == Helpers.LanguageManager.Lang.ReadString("TURN_ON"))
            {
                SettingsManager.SetSettingValue(SettingKeys.IsEditOfDataEnabled, true.ToString());
            }
            else if (value == Helpers.LanguageManager.Lang.ReadString("TURN_OFF"))
            {
                SettingsManager.SetSettingValue(SettingKeys.IsEditOfDataEnabled, false.ToString());
            }
        }

        public static List<string> GetCollectionOfNames()
        {
            return new List<string> { Helpers.LanguageManager.Lang.ReadString("TURN_ON"), Helpers.LanguageManager.Lang.ReadString("TURN_OFF") };
        }

        public static bool IsEditOfDataEnabled()
        {
            if (GetSettingValue() == Helpers.LanguageManager.Lang.ReadString("TURN_ON"))
            {
                return true;
            }
            return false;
        }

        private static string GetTranslation(string valueToTranslate)
        {
            // Comparison is on the lowercased text, so the "True" stored by bool.ToString matches.
            if (valueToTranslate == "true")
            {
                return Helpers.LanguageManager.Lang.ReadString("TURN_ON");
            }
            return Helpers.LanguageManager.Lang.ReadString("TURN_OFF");
        }
    }
}
