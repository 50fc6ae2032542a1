/*
 * Builds the dashboard's tab pages from the policy stored in the session and handles the
 * dashboard's logout, language and help actions. The constructor keeps the tabbed page, builds the
 * tabs, and then creates the help command. GenerateToolbarItems attaches that command to a toolbar
 * item. Logout and language changes are saved through Options and replace the current page through
 * PageService.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using BottomBar.XamarinForms;
using Xamarin.Forms;

namespace ObteRio
{
    public class DashboardViewModel : BaseViewModel
    {
        /// <summary>
        /// Tabbed page passed to the constructor and handed to the home, language and policy views
        /// that InitTabs creates.
        /// </summary>
        public TabbedPage _tabbedPage;
        public HomeView _homeView;
        public LanguageView _languageView;
        public PolicyView _policyView;
        public PolicyTravelView _policyTravelView;
        public LogoutView _logoutView;

        public List<Page> Tabs { get; private set; }

        public ICommand GoHelpCommand { get; private set; }

        public bool ImBeautiful { get; set; }
        public Policy Policy { get; private set; }


        public DashboardViewModel(TabbedPage tabs)
        {         
          _tabbedPage = tabs;

          InitTabs();

          GoHelpCommand = new Command(GoHelp);
        }

        public List<Page> InitTabs()
        {

            var navigationView = new HomeView(_tabbedPage);
            var languageView = new LanguageView(_tabbedPage);

            var policyView = new PolicyView();
            var policyTravelView = new PolicyTravelView();

            ImBeautiful = Session.ImBeautiful;
              
            // The session's "policy" entry is cast to Policy. A null entry leaves Policy null, and
            // then no tab list is built below.
            Policy = (Policy)Session.Content["policy"];

            // Only the view for the policy's company kind is rebuilt with the tabbed page. The
            // other one keeps its parameterless instance and is not put in any tab.
            if (Policy != null && Policy.Compania == "715")
            {
                policyTravelView = new PolicyTravelView(_tabbedPage);
            }
            else
            {
                policyView = new PolicyView(_tabbedPage);
            }

            var logoutView = new LogoutView();

            // With no policy, Tabs is not assigned, so the method returns its previous value,
            // which is null on the constructor's first call.
            if (Policy != null)
            {
                // Company code "715" replaces the general policy tab with the travel policy tab.
                // The other three tabs are the same in both lists.
                if (Policy.Compania == "715")
                {
                    Tabs = new List<Page> {
                         navigationView,
                         languageView,
                         policyTravelView,
                         logoutView
                    };
                }
                else
                {
                    Tabs = new List<Page> {
                         navigationView,
                         languageView,
                         GetPolicyView(policyView),
                         logoutView
                    };
                }
            }


            return Tabs;

        }

        static PolicyView GetPolicyView(PolicyView policyView)
        {
            return policyView;
        }

        public async void Logout()
        {

            var aceptar = await PageService.DisplayAlert(_._("shure_go_out"), _._("shure_go_out_message"), _._("shure_go_out_ok"), _._("shure_go_out_cancel"));

            if (aceptar)
            {
                // The flag is cleared in session and stored options only once the user confirms.
                Session.ImBeautiful = false;
                Options.Update("imbeautiful", false);
                // Both stored values are written by the single Save call that follows.
                Options.Update("jwt", "");
                Options.Save();
                PageService.SetPage(new LoginView());
            }

        }

        public async void ChangeLanguage()
        {

            var language = await PageService.DisplayActionSheet(_._("select_language"), _._("cancel"), null, _._("spanish"), _._("english"), _._("portuguese"));

            // This list has a French entry that the sheet never shows. Any answer that is not the
            // cancel text and matches none of the first three entries selects fr_FR.
            string[] choices = new[] { _._("spanish"), _._("english"), _._("portuguese"), _._("french")};
            string choiceCancel = _._("cancel");

            // A null or empty result, or the cancel text, skips both the language change and the
            // save.
            if (!string.IsNullOrEmpty(language) && language != choiceCancel)
            {
                if (language.Equals(choices[1]))
                {
                    LanguageService.Change("en_US");
                    Options.Language = "en_US";
                }
                else if (language.Equals(choices[2]))
                {
                    LanguageService.Change("pt_BR");
                    Options.Language = "pt_BR";
                }
                else if (language.Equals(choices[0]))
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
            }

            // Runs even when the choice was cancelled, so the dashboard is recreated in every
            // case.
            PageService.SetPage(new DashboardView(), true);
        }

        public void GoHelp()
        {
            // Colors are read from the primaryColor and secondaryColor resources and cast to
            // Color, so those resources must hold Color values.
            PageService.SetPage(new NavigationPage(new TourView())
            {
                BarBackgroundColor = (Color)Resource("primaryColor"),
                BarTextColor = (Color)Resource("secondaryColor"),
                Icon = "logo.png",
            });
        }

        /// <summary>
        /// The returned item uses GoHelpCommand, which the constructor has already set.
        /// </summary>
        public ToolbarItem GenerateToolbarItems()
        {
            ToolbarItem item = new ToolbarItem();
            item.Command = GoHelpCommand;
            item.Priority = 0;
            item.Order = ToolbarItemOrder.Primary;
            item.Icon = "help.png";

            return item;
        }

    }
}
