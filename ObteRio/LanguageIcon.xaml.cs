/*
 * Supplies the current language icon from the shared LanguageService instance to XAML markup when
 * the markup value is resolved.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
    public class LanguageIcon : IMarkupExtension
    {
        ILanguageService LanguageService;

        public LanguageIcon()
        {
            LanguageService = ObteRio.LanguageService.Instance;
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return LanguageService.Icon;
        }
    }
}
