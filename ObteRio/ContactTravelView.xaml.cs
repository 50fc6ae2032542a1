/*
 * Loads the page's XAML, sets a translated back-button title for pages pushed after it, and binds
 * a new ContactTravelViewModel.
 */
using Xamarin.Forms;

namespace ObteRio
{
    public partial class ContactTravelView : ContentPage
    {
        private ILanguageService LanguageService { get; set; }

        public ContactTravelView()
        {
            InitializeComponent();

            // Assigned before the Translate call below, which depends on it.
            LanguageService = ObteRio.LanguageService.Instance;

            NavigationPage.SetBackButtonTitle(this, LanguageService.Translate("back_button", false));
            BindingContext = new ContactTravelViewModel();
        }
    }
}
