/*
 * A Xamarin.Forms page that loads its XAML, titles the back button through the shared language
 * service, then binds a BankChViewModel given this page and, optionally, bank information.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BankChView : RalsavoContentPage
    {
		private ILanguageService LanguageService { get; set; }
		public BankChView()
		{
			InitializeComponent();
			LanguageService = ObteRio.LanguageService.Instance;
			NavigationPage.SetBackButtonTitle(this, LanguageService.Translate("back_button"));
			BindingContext = new BankChViewModel(this);
		}

		public BankChView(string bankInformation)
        {
			InitializeComponent();
			LanguageService = ObteRio.LanguageService.Instance;
			NavigationPage.SetBackButtonTitle(this, LanguageService.Translate("back_button"));
			// The bank information string is handed straight to the view model unchanged.
			BindingContext = new BankChViewModel(this, bankInformation);
        }
    }
}
