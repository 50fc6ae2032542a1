/*
 * Declares stored settings: named values read with a default or updated, then saved, plus language
 * and typed resources.
 */
namespace ObteRio
{

    public interface IOptionsProperties
    {
        void Save();

        object Get(string name, object def = null);

        object Update(string name, object value);

        string LanguageKey { get; }

        string Language { get; set; }

        T Resource<T>(string name, T defaultResult);
    }
}
