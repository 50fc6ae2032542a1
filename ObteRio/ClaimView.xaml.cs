/*
 * Xamarin.Forms page code-behind that loads its XAML, sets a translated back-button title, and
 * binds a new ClaimViewModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
    public partial class ClaimView : ContentPage
    {
        ILanguageService LanguageService { get; set; }

        public ClaimView()
        {
            InitializeComponent();

            LanguageService = ObteRio.LanguageService.Instance;

            // Pages pushed on top of this one show this text on their back button.
            NavigationPage.SetBackButtonTitle(this, LanguageService.Translate("back_button", false));

            BindingContext = new ClaimViewModel();
        }
    }
}
