/*
 * Builds a Xamarin.Forms page whose back-button title comes from the language service and whose
 * bindings come from a view model built from the consult detail and discharge note.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GeneralConsultView : RalsavoContentPage
	{
		private ILanguageService LanguageService { get; set; }

		public GeneralConsultView(GalbetraMember galbetraConsultDetail, GalbetraDischargeNote galbetraDischargeNote)
		{
			InitializeComponent();
			this.LanguageService = ObteRio.LanguageService.Instance;
			// Runs after the service is assigned above; in Xamarin.Forms this title shows on pages
			// pushed on top of this one.
			NavigationPage.SetBackButtonTitle(this, this.LanguageService.Translate("back_button", false));
			BindingContext = new GeneralConsultViewModel(this, galbetraConsultDetail, galbetraDischargeNote);
		}
	}
}
