using System;
using System.IO;
using System.Xml.Linq;
using Helpers;
using NortaTia.Components;
using NortaTia.Properties;
using Xunit;

namespace NortaTia.Tests.NortaTia
{
    /// <summary>
    /// The settings page's editing switch, kept in the user's settings as "True"/"False" and shown
    /// under its translated on/off names, and the folder the XML exports are saved to.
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

        [Fact]
        public void AnExportGoesToTheChosenFolderAndWithoutAChoiceToTheDefaultFolder()
        {
            string before = Settings.Default.SaveFilePath;
            string chosen = Path.Combine(Path.GetTempPath(), "NortaTia save " + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(chosen);
            try
            {
                // As the folder button keeps the chosen folder.
                Settings.Default.SaveFilePath = chosen;
                Settings.Default.Save();

                // A readout without an output file saves under the meter's name in the save folder.
                Assert.True(new XmlDocSaveDialogCaller().CallSaveDialog(new XDocument(new XElement("Export")), "Profitest", "", true));
                string saved = Assert.Single(Directory.GetFiles(chosen));
                Assert.Matches(@"^Profitest \d{4}-\d{2}-\d{2}_\d{2}\.\d{2}\.\d{2}\.xml$", Path.GetFileName(saved));
                Assert.Equal("Export", XDocument.Load(saved).Root.Name.LocalName);

                // No folder kept (first start): the default folder is made and kept.
                Settings.Default.SaveFilePath = "";
                Assert.Equal(XmlDocSaveDialogCaller.GetDefaultFileSavePathDir(), XmlDocSaveDialogCaller.GetFileSavePath());
                Assert.Equal(XmlDocSaveDialogCaller.GetDefaultFileSavePathDir(), SettingsManager.GetSettingValue(SettingKeys.SaveFilePath));
            }
            finally
            {
                Settings.Default.SaveFilePath = before;
                Settings.Default.Save();
                Directory.Delete(chosen, true);
            }
        }
    }
}
