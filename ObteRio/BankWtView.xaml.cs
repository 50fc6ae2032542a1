/*
 * Xamarin.Forms page whose constructors load the XAML layout, title the back button with
 * LanguageService's "back_button" text, and bind a BankWtViewModel built from this page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BankWtView : RalsavoContentPage
	{
        ILanguageService LanguageService { get; set; }
        public BankWtView()
		{
			InitializeComponent();
			LanguageService = ObteRio.LanguageService.Instance;
			NavigationPage.SetBackButtonTitle(this, LanguageService.Translate("back_button", false));
			BindingContext = new BankWtViewModel(this);
		}

		/// <summary>
		/// Same setup as the parameterless constructor, but also hands bankInformation to the view
		/// model.
		/// </summary>
		public BankWtView(string bankInformation)
		{
			InitializeComponent();
		LanguageService = ObteRio.LanguageService.Instance;
		NavigationPage.SetBackButtonTitle(this, LanguageService.Translate("back_button", false));
		BindingContext = new BankWtViewModel(this, bankInformation);
		}
	}
}
