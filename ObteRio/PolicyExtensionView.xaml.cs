/*
 * Shows one policy extension as a Xamarin.Forms page, binding it through a view model and using a
 * translated back-button title.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PolicyExtensionView : ContentPage
	{
		private ILanguageService LanguageService { get; set; }

		public PolicyExtensionView(PolicyExtension extension)
		{
			InitializeComponent();
			LanguageService = ObteRio.LanguageService.Instance;
			// Uses the language service assigned just above, so those two lines must stay in this
			// order.
			NavigationPage.SetBackButtonTitle(this, LanguageService.Translate("back_button"));
			BindingContext = new PolicyExtensionViewModel(extension);
		}
	}
}
