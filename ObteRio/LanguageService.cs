using ObteRio.Resources.Languages;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;


namespace ObteRio
{
    public class LanguageService : ILanguageService
    {
        private IOptionsProperties Options { get; set; }

        /// <summary>
        /// Full locale names and two-letter codes both map to the same resource managers. Add
        /// throws on a duplicate key, so LoadLanguages runs only once, from the constructor.
        /// </summary>
        private Dictionary<string, Dictionary<string, object>> Available { get; } = new Dictionary<string, Dictionary<string, object>>();
        private string DefaultLanguage { get; } = "en_US";

        private static LanguageService _instance;

        // Get current language 
        public string Current { get; private set; }

        // Get System settings language
        public string SystemLanguage { get; private set; }

        // Singleton instance builder
        private LanguageService()
        {
            // Must run before Change, which only keeps a language already present in Available;
            // otherwise every language reverts to the default.
            LoadLanguages();

            Current = DefaultLanguage;
            // Only the two-letter code is read, so any Portuguese region maps to pt_BR and any
            // Spanish one to es_MX.
            SystemLanguage = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            Options = OptionsProperties.Instance;

            if(SystemLanguage == "pt")
            {
                Current = "pt_BR";
            }else if(SystemLanguage == "es")
            {
                Current = "es_MX";
            }
            else
            {
                Current = "en_US";
            }

            // the language the member chose last time wins over the system's
            Change(Options.Language ?? Current);

        }

        // Get singleton instance
        public static LanguageService Instance
        {
            get
            {
                if (_instance == null)
                {
                    // The culture is read once at creation, so later changes to the device
                    // language are not picked up.
                    _instance = new LanguageService();
                }
                return _instance;
            }
        }

        public string Icon
        {
            get
            {
                object outValue = null;
                CurrentDictionary().TryGetValue("icon", out outValue);
                // Null when the language has no "icon" entry.
                return (string)outValue;
            }
        }

        // to change language, simply pass en_US or es_MX
        public string SpanishLocale { get { return "es_MX"; } set { } }

        public string EnglishLocale { get { return "en_US"; } set { } }
        
        public string PortugueseLocale { get { return "pt_BR"; } set{ } }

        // the locale names the interface asks for
        public string ES { get { return SpanishLocale; } set { } }

        public string EN { get { return EnglishLocale; } set { } }

        public string PT { get { return PortugueseLocale; } set { } }

        // Translate a word 
        public string Translate(string key, bool fallback = false)
        {
            object resourceManager = null;
            Dictionary<string, object> dictionary = null;
            // Stays empty when the selected language is not in Available.
            string response = "";
            // selects language
            string lang = fallback ? DefaultLanguage : Current;

            // tests if a matching component was loaded for each language
            if (Available.TryGetValue(lang, out dictionary))
            {
                // tries to get target translation
                dictionary.TryGetValue("resourceManager", out resourceManager);
                // GetString returns null for a key missing from the resources, so both null and
                // empty text fall through to the fallback below.
                response = ((ResourceManager)resourceManager).GetString(key);

                // if it is empty and language is not default, tries to use default language
                if (string.IsNullOrEmpty(response))
                {
                    if (!fallback)
                    {
                        // Recursion goes at most one level deep, because the call with fallback
                        // set to true never recurses.
                        response = Translate(key, true);

                    }
                    else // if not, set a text that shows lack of translation for target word
                    {
                        // The key itself is returned only when the default language also lacks a
                        // translation.
                        response = key;
                    }
                }
            }

            return response;
        }

        // alias of translate
        public string TranslateCurrent(string key)
        {
            return Translate(key);
        }

        // alias of translate
        public string _(string key)
        {
            return Translate(key);
        }

        // returns current language dictionary
		private Dictionary<string, object> CurrentDictionary()
		{
            Dictionary<string, object> dictionary;

            if (Available.TryGetValue(Current, out dictionary))
            {
                return dictionary;
            }
            else
            {
                return null;
            }
		}

		// changes language
		public bool Change(string Language)
		{
			// if dictionary has target language key, uses it
			if (Available.ContainsKey(Language))
			{
				Current = Language;
				return true;
			}
			else // if not, uses default language
			{
				// Unknown names, such as "fr", fall back to en_US.
				Current = DefaultLanguage;
				return false;
			}
		}

		// loads all languages
		private void LoadLanguages()
        {
            // if you want to add a new language, remember 
            // to add the component to your app's code first
            
            // for Spanish
            Available.Add("es_MX", new Dictionary<string, object>()
            {
                { "resourceManager", es_MX.ResourceManager },
                { "icon", "ES.png"}
            });

            // for English
            Available.Add("en_US", new Dictionary<string, object>()
            {
                { "resourceManager", en_US.ResourceManager },
                { "icon", "US.png"}
            });

            // for Portuguese
            Available.Add("pt_BR",new Dictionary<string, object>()
            {
                { "resourceManager", pt_BR.ResourceManager },
                { "icon", "PT.png"}
            });


            // for Spanish
            Available.Add("es", new Dictionary<string, object>()
            {
                { "resourceManager", es_MX.ResourceManager },
                { "icon", "ES.png"}
            });

            // for English
            Available.Add("en", new Dictionary<string, object>()
            {
                { "resourceManager", en_US.ResourceManager },
                { "icon", "US.png"}
            });

            // for Portuguese
            Available.Add("pt", new Dictionary<string, object>()
            {
                { "resourceManager", pt_BR.ResourceManager },
                { "icon", "PT.png"}
            });

        }
    }
}
