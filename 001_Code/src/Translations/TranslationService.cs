/*
 * Loads every language table from the embedded translations XML once, on the first access to
 * Instance, and gives the base class the table of the current language. Each language element
 * becomes one dictionary from key to text, stored under the TranslationLanguage parsed from its
 * name attribute. The current language is worked out again on every Texts access, so a change to
 * the settings' default language applies at the next lookup.
 */
namespace SendTo.Translations
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml;
    using Evdavex.Globalization;
    using SendTo.Code.Exceptions;

    /// <summary>
    /// Serves the texts of SendTo (embedded SendTo.Resources.translations.xml) in the language the settings choose.
    /// </summary>
    public class TranslationService : Evdavex.Globalization.TranslationService
    {
        private static TranslationService instance;

        private readonly Dictionary<TranslationLanguage, Dictionary<string, string>> tables = new Dictionary<TranslationLanguage, Dictionary<string, string>>();

        private TranslationService()
        {
            try
            {
                var document = new XmlDocument();
                document.Load(Util.GetResourceStream("SendTo.Resources.translations.xml"));
                foreach (XmlElement language in document.DocumentElement.SelectNodes("language"))
                {
                    var table = new Dictionary<string, string>();
                    foreach (XmlElement text in language.SelectNodes("text"))
                    {
                        // If a key repeats within one language, the last text wins.
                        table[text.GetAttribute("key")] = text.InnerText;
                    }

                    // A name that is not a TranslationLanguage member makes Enum.Parse throw,
                    // which aborts the whole load. A repeated language replaces the earlier table.
                    tables[(TranslationLanguage)Enum.Parse(typeof(TranslationLanguage), language.GetAttribute("name"))] = table;
                }
            }
            catch (Exception ex)
            {
                // Any load or parse failure surfaces with the cause's message. Because instance
                // stays null, the next access to Instance tries the load again.
                throw new LocalisationFileErrorException("Localisation file could not be loaded: " + ex.Message);
            }
        }

        public static TranslationService Instance
        {
            get { return instance ?? (instance = new TranslationService()); }
        }

        /// <summary>
        /// Gets the language in use: the one of the settings, else the user's own if there are texts for it, else English.
        /// </summary>
        public TranslationLanguage CurrentCulture
        {
            get
            {
                // Before the settings exist, AutoIndicator is used. Unless the XML has a table for
                // it, the UI culture then decides.
                TranslationLanguage language = Program._settings != null ? Program._settings.DefaultLanguage : TranslationLanguage.AutoIndicator;
                if (tables.ContainsKey(language))
                {
                    return language;
                }

                string twoLetter = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                // Takes the first supported language whose two-letter key matches the UI culture,
                // for example "de" to German if that table exists, and otherwise English. Texts
                // throws if English has no table either.
                return SupportedCultures.Where(l => TranslationLanguageLookUpService.Get2LetterKey(l, null) == twoLetter).DefaultIfEmpty(TranslationLanguage.English).First();
            }
        }

        public IEnumerable<TranslationLanguage> SupportedCultures
        {
            get { return tables.Keys; }
        }

        protected override IDictionary<string, string> Texts
        {
            get { return tables[CurrentCulture]; }
        }
    }
}
