/*
 * Builds the onboarding tour carousel shown before the dashboard. The constructor reads a session
 * flag and the stored policy, picks a language code and fills CarouselList with four localized
 * items, each with an icon image chosen for that language. A policy whose Compania is "212" gets a
 * different description on the documents item. The last two items, GoToDashboardCommand and the
 * toolbar button from GenerateToolbarItems all run GoDashboard, which replaces the current page
 * with the dashboard.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace ObteRio
{
    public class TourViewModel : BaseViewModel
    {
        /// <summary>
        /// The value is copied from Session once, in the constructor, so later changes to the
        /// session value do not show here.
        /// </summary>
        public bool ImBeautiful { get; set; }
        public Policy Policy { get; private set; }
        public ObservableCollection<TourItem> CarouselList { get; private set; }
        public ICommand GoToDashboardCommand;

        public TourViewModel()
        {
            ImBeautiful = Session.ImBeautiful;
            // If the stored value is not a Policy, this cast throws. If it is null, the Compania
            // check below throws instead.
            Policy = (Policy)Session.Content["policy"];

            // Any current language other than EN or PT maps to "es", so those cases load the
            // Spanish images.
            var language = LanguageService.Current == LanguageService.EN ? "en" : LanguageService.Current == LanguageService.PT ? "pt" : "es";

            // Both branches build four items in the same order with the same icons; only the
            // documents item's text key differs.
            if (Policy.Compania != "212")
            {
                CarouselList = new ObservableCollection<TourItem>
                {
                    new TourItem
                    {
                        // Each item's icon path is built as folder plus language, e.g. language
                        // "pt" gives "ObteRio.Resources.Images.Tour.pt.Item-01.png". The
                        // resource must exist under that exact name.
                        Title = _._("dashboard_my_policy_title"),
                        Content = _._("tour_policy_description"),
                        Icon = ImageSource.FromResource("ObteRio.Resources.Images.Tour."+ language + ".Item-01.png")
                    },
                    new TourItem
                    {
                        Title = _._("dashboard_my_documents_title"),
                        Content = _._("tour_documents_description"),
                        Icon = ImageSource.FromResource("ObteRio.Resources.Images.Tour." + language + ".Item-02.png")
                    },
                    new TourItem
                    {
                        Title = _._("dashboard_my_profile_title"),
                        Content = _._("tour_my_profile_description"),
                        Icon = ImageSource.FromResource("ObteRio.Resources.Images.Tour."+ language + ".Item-03.png"),
                        HasButton = false,
                        ShowTextAndImage = true,
                        GoDashboardCommand = new Command(GoDashboard)
                    },
                    new TourItem
                    {
                        Title = _._("dashboard_contact_title"),
                        Content = _._("tour_contact_description"),
                        Icon = ImageSource.FromResource("ObteRio.Resources.Images.Tour." + language + ".Item-05.png"),
                        HasButton = false,
                        ShowTextAndImage = true,
                        GoDashboardCommand = new Command(GoDashboard)
                    }
                };
            }
            else
            {
                // This list differs only in using the "tour_documents_description_gl" key for the
                // documents item.
                CarouselList = new ObservableCollection<TourItem>
                {
                    new TourItem
                    {
                        Title = _._("dashboard_my_policy_title"),
                        Content = _._("tour_policy_description"),
                        Icon = ImageSource.FromResource("ObteRio.Resources.Images.Tour."+ language + ".Item-01.png")
                    },
                    new TourItem
                    {
                        Title = _._("dashboard_my_documents_title"),
                        Content = _._("tour_documents_description_gl"),
                        Icon = ImageSource.FromResource("ObteRio.Resources.Images.Tour." + language + ".Item-02.png")
                    },
                    new TourItem
                    {
                        Title = _._("dashboard_my_profile_title"),
                        Content = _._("tour_my_profile_description"),
                        Icon = ImageSource.FromResource("ObteRio.Resources.Images.Tour."+ language + ".Item-03.png"),
                        HasButton = false,
                        ShowTextAndImage = true,
                        GoDashboardCommand = new Command(GoDashboard)
                    },
                    new TourItem
                    {
                        Title = _._("dashboard_contact_title"),
                        Content = _._("tour_contact_description"),
                        Icon = ImageSource.FromResource("ObteRio.Resources.Images.Tour." + language + ".Item-05.png"),
                        HasButton = false,
                        ShowTextAndImage = true,
                        GoDashboardCommand = new Command(GoDashboard)
                    }
                };
            }
            // GenerateToolbarItems reads this field, so a button built from it gets this dashboard
            // command.
            GoToDashboardCommand = new Command(GoDashboard);
        }

        /// <summary>
        /// Wraps a new DashboardView in a NavigationPage whose bar colors come from the
        /// primaryColor and secondaryColor resources. The casts throw if either resource is not a
        /// Color.
        /// </summary>
        public void GoDashboard()
        {
            PageService.SetPage(new NavigationPage(new DashboardView())
            {
                BarBackgroundColor = (Color)Resource("primaryColor"),
                BarTextColor = (Color)Resource("secondaryColor"),
                Icon = "logo.png"
            }, false);
        }

        /// <summary>
        /// Returns a single primary toolbar item labelled with the localized "begin" text. It runs
        /// the same dashboard navigation as the last two carousel items, so the user can leave the
        /// tour from any slide.
        /// </summary>
        public ToolbarItem GenerateToolbarItems()
        {
            var skipButton = new ToolbarItem();
            skipButton.Command = GoToDashboardCommand;
            skipButton.Text = _._("begin");
            skipButton.Priority = 0;
            skipButton.Order = ToolbarItemOrder.Primary;
            return skipButton;
        }

        public void TourViewText()
        {

        }
    }
}
