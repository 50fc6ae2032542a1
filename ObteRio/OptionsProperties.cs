using Xamarin.Forms;

namespace ObteRio
{
    /// <summary>
    /// The app's settings, kept with their types in Application.Properties; Save writes them to
    /// the device, so they outlive a restart.
    /// </summary>
    public class OptionsProperties : IOptionsProperties
    {
        private static OptionsProperties _instance;

        public static OptionsProperties Instance => _instance ?? (_instance = new OptionsProperties());

        public string LanguageKey => "language";

        /// <summary>
        /// The language the member chose, or null before any choice.
        /// </summary>
        public string Language
        {
            get { return Get(LanguageKey) as string; }
            set { Update(LanguageKey, value); }
        }

        public object Get(string name, object def = null)
        {
            return Application.Current.Properties.TryGetValue(name, out object value) ? value : def;
        }

        public object Update(string name, object value)
        {
            Application.Current.Properties[name] = value;
            return value;
        }

        public void Save()
        {
            Application.Current.SavePropertiesAsync();
        }

        public T Resource<T>(string name, T defaultResult)
        {
            return Application.Current.Resources.TryGetValue(name, out object value) && value is T result ? result : defaultResult;
        }
    }
}
