/*
 * Builds a Xamarin.Forms page that takes its back-button label from the shared language service
 * and binds to a DeductibleViewModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;















namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeductibleView : RalsavoContentPage
    {
        ILanguageService LanguageService { get; set; }

		public DeductibleView()
		{
			InitializeComponent();

			LanguageService = ObteRio.LanguageService.Instance;

			// In Xamarin.Forms this title appears on the back button of pages pushed on top of
			// this one.
			NavigationPage.SetBackButtonTitle(this, this.LanguageService.Translate("back_button", false));

			this.BindingContext = new DeductibleViewModel(this);
		}
    }
}
