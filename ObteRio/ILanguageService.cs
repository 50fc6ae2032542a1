/*
 * Declares a language service: three settable strings, key translation with optional fallback, the
 * current language and its icon, and switching language.
 */
namespace ObteRio
{
    public interface ILanguageService
    {
        string ES { get; set; }
        string EN { get; set; }
        string PT { get; set; }
        string Translate(string key, bool fallback = false);
        string TranslateCurrent(string key);
        string Current { get; }
        string Icon { get; }
        string SystemLanguage { get; }
        bool Change(string language);
        string _(string key);
    }
}
