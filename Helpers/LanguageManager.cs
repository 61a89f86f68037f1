/*
 * Serves the program's texts by key in English or German. Each language's resource file is loaded
 * on its first lookup and then cached as section, key and text. The language used at start comes
 * from a text file in the local application data folder. SetCurrentLanguage only writes that file,
 * so lookups keep using the start language until the next run. A separate temporary language, read
 * through ReadTmpString, can differ from it without touching the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Helpers
{
    /// <summary>
    /// The program's texts in each language. The texts ship inside this assembly as one file a language
    /// (Languages/XX.lng: "[Section]" lines, then "key=text" lines); the chosen language is kept in the
    /// user's settings folder and applies from the next start.
    /// </summary>
    public class LanguageManager
    {
        public enum Language
        {
            EN,
            DE
        }

        public enum LangSection
        {
            Body
        }

        private static LanguageManager _lang;

        /// <summary>
        /// Cache keyed by language, then section name, then key. Read fills it with one Load per
        /// language.
        /// </summary>
        private readonly Dictionary<Language, Dictionary<string, Dictionary<string, string>>> _texts =
            new Dictionary<Language, Dictionary<string, Dictionary<string, string>>>();
        private readonly Language _current;
        /// <summary>
        /// Starts equal to _current and changes only through SetTempLanguage; only ReadTmpString
        /// uses it.
        /// </summary>
        private Language _temp;

        public static LanguageManager Lang
        {
            // Created on first access; every later access reuses the same instance.
            get { return _lang ?? (_lang = new LanguageManager()); }
        }

        public IDictionary<Language, string> LangFullNames { get; } = new Dictionary<Language, string>
        {
            { Language.EN, "English" },
            { Language.DE, "Deutsch" }
        };

        private LanguageManager()
        {
            _current = Language.EN;
            try
            {
                // The file holds a member name such as "DE". This Enum.TryParse overload is
                // case-sensitive, so "de" leaves English. An IOException while reading also keeps
                // English.
                if (File.Exists(SettingFile) && Enum.TryParse(File.ReadAllText(SettingFile).Trim(), out Language saved))
                {
                    _current = saved;
                }
            }
            catch (IOException)
            {
            }
            _temp = _current;
        }

        private static string SettingFile
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "NortaTia", "language.txt"); }
        }

        public Language CurrentLanguage()
        {
            return _current;
        }

        /// <summary>
        /// Keeps the language for the next start.
        /// </summary>
        public void SetCurrentLanguage(Language language)
        {
            // Creates the folder first because File.WriteAllText does not; _current stays
            // unchanged until the next start.
            Directory.CreateDirectory(Path.GetDirectoryName(SettingFile));
            File.WriteAllText(SettingFile, language.ToString());
        }

        public void SetTempLanguage(Language language)
        {
            _temp = language;
        }

        /// <summary>
        /// The text of the key in the current language; the key itself when the language has none.
        /// </summary>
        public string ReadString(string key)
        {
            // Only the Body section is searched, so a key missing there shows as itself, e.g.
            // "DATA_FROM_FILE".
            return Read(_current, LangSection.Body.ToString(), key) ?? key;
        }

        /// <summary>
        /// The text of the key in the temporary language; null when it has none.
        /// </summary>
        public string ReadTmpString(string section, string key)
        {
            return Read(_temp, section, key);
        }

        private string Read(Language language, string section, string key)
        {
            // A missing resource gives empty sections that are still cached, so later lookups for
            // that language return null without trying to load again.
            if (!_texts.TryGetValue(language, out var sections))
            {
                sections = Load(language);
                _texts[language] = sections;
            }
            if (key != null && sections.TryGetValue(section, out var texts) && texts.TryGetValue(key, out var text))
            {
                return text;
            }
            return null;
        }

        private static Dictionary<string, Dictionary<string, string>> Load(Language language)
        {
            var sections = new Dictionary<string, Dictionary<string, string>>();
            Dictionary<string, string> texts = null;
            // For Language.DE the resource name is "Helpers.Languages.DE.lng".
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Helpers.Languages." + language + ".lng"))
            {
                if (stream == null)
                {
                    return sections;
                }
                using (var reader = new StreamReader(stream))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        // A header starts a fresh dictionary, so a repeated header drops the
                        // earlier section's texts. Lines before the first header are skipped.
                        if (line.StartsWith("[") && line.EndsWith("]"))
                        {
                            texts = new Dictionary<string, string>();
                            sections[line.Substring(1, line.Length - 2)] = texts;
                        }
                        else if (texts != null && line.IndexOf('=') > 0)
                        {
                            // The split is at the first '=', so texts may contain '='. A line
                            // starting with '=' was skipped above, and a later duplicate key
                            // overwrites. A literal backslash-n becomes a line break: "A=x\ny"
                            // gives "x", a break, then "y".
                            int split = line.IndexOf('=');
                            texts[line.Substring(0, split)] = line.Substring(split + 1).Replace("\\n", "\n");
                        }
                    }
                }
            }
            return sections;
        }
    }
}
