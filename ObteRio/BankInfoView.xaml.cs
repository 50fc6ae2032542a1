/*
 * Sets up a Xamarin.Forms page, translates its back-button title, then binds a view model that
 * receives the page itself.
 */
using Xamarin.Forms;

namespace ObteRio
{
    public partial class BankInfoView : ContentPage
    {
        private ILanguageService LanguageService { get; set; }

        public BankInfoView()
        {
            InitializeComponent();

            LanguageService = ObteRio.LanguageService.Instance;

            // This title appears on the back button of pages pushed after this one.
            NavigationPage.SetBackButtonTitle(this, LanguageService.Translate("back_button", false));

            BindingContext = new BankInfoViewModel(this);
        }
    }
}
