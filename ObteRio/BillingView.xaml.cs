/*
 * Builds the billing page: translates its back-button title, loads the XAML, then binds a view
 * model that receives the page itself.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BillingView : RalsavoContentPage
    {
        private ILanguageService LanguageService { get; set; }

        public BillingView()
        {
            LanguageService = ObteRio.LanguageService.Instance;

            // Sets the title shown on the back button of pages pushed on top of this one.
            NavigationPage.SetBackButtonTitle(this, LanguageService.Translate("back_button", false));
            InitializeComponent();
            // Assigned after InitializeComponent so the XAML bindings pick up this view model.
            BindingContext = new BillingViewModel(this);
        }
    }
}
