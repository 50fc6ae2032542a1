/*
 * Backs the welcome screen with translated button labels and an icon, navigation to the login
 * page, and a language picker shown as an action sheet. The chosen label is mapped to a locale
 * code, applied to LanguageService, stored in Options and saved. Property-change notifications
 * then make bound controls re-read the new translations.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace ObteRio
{
    public class WelcomeViewModel : BaseViewModel
    {
        public ICommand GoToLoginViewCommand { get; private set; }
        public ICommand ChangeLanguageCommand { get; private set; }


        /// <summary>
        /// These getters translate on every read, so they show a new language only after a change
        /// notification makes the bindings read them again.
        /// </summary>
        public string StringLoginButton { get { return LanguageService.Translate("login", false); } }
        public string StringLanguageButton { get { return LanguageService.Translate("language", false); } }
        public string IconLanguageButton { get { return LanguageService.Icon; } }


        public WelcomeViewModel()
        {
            GoToLoginViewCommand = new Command(GoToLoginView);
            ChangeLanguageCommand = new Command(ChangeLanguage);
        }

        private void GoToLoginView()
        {
            PageService.SetPage(new LoginView(), false);
        }

        private async void ChangeLanguage()
        {
            string language = await PageService.DisplayActionSheet(_._("select_language"), _._("cancel"), null, _._("spanish"), _._("english"), _._("portuguese"));
            string[] languages = { _._("spanish"), _._("english"), _._("portuguese"), _._("french") };
            string cancel = _._("cancel");
            

            // A null or empty result, or the translated cancel label, leaves the language and
            // options unchanged. Choices are matched against labels translated in the language
            // active before the switch.
            if (!string.IsNullOrEmpty(language) && language != cancel)
            {
                if (language.Equals(languages[1]))
                {
                    LanguageService.Change("en_US");
                    Options.Language = "en_US";
                }
                else if (language.Equals(languages[2]))
                {
                    LanguageService.Change("pt_BR");
                    Options.Language = "pt_BR";
                }
                else if (language.Equals(languages[0]))
                {
                    LanguageService.Change("es_MX");
                    Options.Language = "es_MX";
                }
                else
                {
                    LanguageService.Change("fr_FR");
                    Options.Language = "fr_FR";
                }

                Options.Save();
                OnPropertyChanged("StringLoginButton");
                OnPropertyChanged("StringLanguageButton");
                OnPropertyChanged("IconLanguageButton");
            }

        }
    }
}
