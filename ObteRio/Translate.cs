/*
 * XAML markup extension that looks up Key, writable as element content, through the shared
 * LanguageService instance taken at construction. It returns whatever Translate gives for that key
 * with false as the second argument.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
    [ContentProperty ("Key")]
    public class Translate : IMarkupExtension
    {
        private readonly ILanguageService LanguageService;

        public string Key { get; set; }

        public Translate()
        {
            LanguageService = ObteRio.LanguageService.Instance;
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return LanguageService.Translate(Key, false);
        }
    }
}
