/*
 * Xamarin.Forms page whose constructors build the layout, set a translated back-button title and
 * bind a BankPpViewModel, optionally passing it a bank information string.
 */
using Xamarin.Forms;

namespace ObteRio
{
    public partial class BankPpView : RalsavoContentPage
	{
        private ILanguageService LanguageService { get; set; }

		public BankPpView ()
		{
            InitializeComponent();

            LanguageService = ObteRio.LanguageService.Instance;
            // This title labels the back button on pages pushed on top of this one.
            NavigationPage.SetBackButtonTitle(this, LanguageService.Translate("back_button"));

            BindingContext  = new BankPpViewModel(this);
        }

        public BankPpView(string bankInformation)
        {
            InitializeComponent();

            LanguageService = ObteRio.LanguageService.Instance;
            NavigationPage.SetBackButtonTitle(this, LanguageService.Translate("back_button"));

            // Same setup as the parameterless constructor, but the view model also receives the
            // bank information string.
            BindingContext = new BankPpViewModel(this, bankInformation);
        }
    }
}
