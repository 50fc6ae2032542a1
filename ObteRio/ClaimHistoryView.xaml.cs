/*
 * Builds a page for an array of claims, sets a translated back-button title, and passes the claims
 * and the page to a view model that becomes its binding context.
 */
using ObteRio.Components;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimHistoryView : RalsavoContentPage {
        ILanguageService LanguageService { get; set; }
        public ClaimHistoryView(Claim[] claims) {
            InitializeComponent();
            this.LanguageService = ObteRio.LanguageService.Instance;
            // This title applies to the back button shown on pages pushed on top of this one, not
            // to this page itself.
            NavigationPage.SetBackButtonTitle(this, this.LanguageService.Translate("back_button", false));

            this.BindingContext = new ClaimHistoryViewModel(this, claims);
        }

	}
}
