using System;
using Helpers;
using Xunit;

namespace NortaTia.Tests.Helpers
{
    /// <summary>
    /// The language choice of the settings page: kept for the next start, not applied in the running program.
    /// </summary>
    public class LanguageManagerTests
    {
        [Fact]
        public void AChosenLanguageAppliesFromTheNextStartOnly()
        {
            LanguageManager running = LanguageManager.Lang;
            LanguageManager.Language before = running.CurrentLanguage();
            LanguageManager.Language chosen = before == LanguageManager.Language.EN ? LanguageManager.Language.DE : LanguageManager.Language.EN;
            string text = running.ReadString("SETTINGS");
            try
            {
                running.SetCurrentLanguage(chosen);

                Assert.Equal(before, running.CurrentLanguage());
                Assert.Equal(text, running.ReadString("SETTINGS"));

                // The next start builds its language manager anew.
                var next = (LanguageManager)Activator.CreateInstance(typeof(LanguageManager), true);
                Assert.Equal(chosen, next.CurrentLanguage());
                Assert.NotEqual(text, next.ReadString("SETTINGS"));
            }
            finally
            {
                running.SetCurrentLanguage(before);
            }
        }
    }
}
