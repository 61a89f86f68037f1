/*
 * Checks that every language in LanguageManager has a non-empty Body entry for each key in the
 * English file and each key the program builds from enum names. EnglishKeys reads the embedded
 * EN.lng line by line. BuiltKeys prefixes the BindProperty and XLSErrors names and adds
 * InstallationElementsTypes names unchanged. The test switches the temporary language for each
 * language and collects every gap as "language:key". It restores the current language before
 * asserting, so all gaps are reported together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BriviNia.Meters.Parsers.XLS;
using Helpers;
using NortaTia.View.XLSImport;
using Xunit;

namespace NortaTia.Tests.Helpers
{
    /// <summary>
    /// The language files against the keys the program builds from enum names, and against each other.
    /// </summary>
    public class LanguageDataTests
    {
        private static List<string> EnglishKeys()
        {
            var keys = new List<string>();
            using (Stream stream = typeof(LanguageManager).Assembly.GetManifestResourceStream("Helpers.Languages.EN.lng"))
            using (var reader = new StreamReader(stream))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // A position greater than 0 skips lines without '=' and lines that start with
                    // it. The key is the text before the first '=', so "A=B=C" gives "A".
                    if (line.IndexOf('=') > 0)
                    {
                        keys.Add(line.Substring(0, line.IndexOf('=')));
                    }
                }
            }
            return keys;
        }

        private static List<string> BuiltKeys()
        {
            var keys = new List<string>();
            foreach (string name in Enum.GetNames(typeof(BindProperty)))
            {
                keys.Add("BindProperty_" + name);
            }
            foreach (string name in Enum.GetNames(typeof(XLSParser.XLSErrors)))
            {
                keys.Add("XLSErrors_" + name);
            }
            // ResultBindins maps spreadsheet texts to element types by these keys.
            keys.AddRange(Enum.GetNames(typeof(InstallationElementsTypes)));
            return keys;
        }

        [Fact]
        public void EveryLanguageHoldsTheBuiltKeysAndTheEnglishKeys()
        {
            List<string> keys = EnglishKeys();
            // Guards that the English file was actually read; otherwise an empty key list would
            // pass trivially.
            Assert.Contains("HELP_ADDRESS", keys);
            keys.AddRange(BuiltKeys());
            var missing = new List<string>();
            foreach (LanguageManager.Language language in Enum.GetValues(typeof(LanguageManager.Language)))
            {
                LanguageManager.Lang.SetTempLanguage(language);
                // Distinct drops keys that are both built and present in the English file, so each
                // gap is reported once per language.
                foreach (string key in keys.Distinct())
                {
                    if (string.IsNullOrEmpty(LanguageManager.Lang.ReadTmpString(LanguageManager.LangSection.Body.ToString(), key)))
                    {
                        missing.Add(language + ":" + key);
                    }
                }
            }
            // The language is restored before the assertion, so a failing check does not leave the
            // temporary language set.
            LanguageManager.Lang.SetTempLanguage(LanguageManager.Lang.CurrentLanguage());
            Assert.Empty(missing);
        }
    }
}
