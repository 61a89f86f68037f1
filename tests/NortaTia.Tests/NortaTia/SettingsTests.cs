using Helpers;
using NortaTia.Components;
using Xunit;

namespace NortaTia.Tests.NortaTia
{
    /// <summary>
    /// The settings page's editing switch, kept in the user's settings as "True"/"False" and shown
    /// under its translated on/off names.
    /// </summary>
    public class SettingsTests
    {
        [Fact]
        public void EditingOfDataIsSwitchedOnlyByItsTranslatedNames()
        {
            string on = LanguageManager.Lang.ReadString("TURN_ON");
            string off = LanguageManager.Lang.ReadString("TURN_OFF");
            Assert.Equal(new[] { on, off }, IsEditOfDataEnabledSettingManager.GetCollectionOfNames());
            try
            {
                IsEditOfDataEnabledSettingManager.SetSettingValue(on);
                Assert.True(IsEditOfDataEnabledSettingManager.IsEditOfDataEnabled());
                Assert.Equal("True", SettingsManager.GetSettingValue(SettingKeys.IsEditOfDataEnabled));

                // A text that is neither name leaves the setting as it was.
                IsEditOfDataEnabledSettingManager.SetSettingValue("on");
                Assert.Equal(on, IsEditOfDataEnabledSettingManager.GetSettingValue());
            }
            finally
            {
                IsEditOfDataEnabledSettingManager.SetSettingValue(off);
            }
            Assert.False(IsEditOfDataEnabledSettingManager.IsEditOfDataEnabled());
        }
    }
}
