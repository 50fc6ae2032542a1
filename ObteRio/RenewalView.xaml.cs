/*
 * Loads the page's XAML, titles the back button through LanguageService, and binds a
 * RenewalViewModel built from this page and the given PreRenewal.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RenewalView : RalsavoContentPage
    {
        public RenewalView(PreRenewal preRenewal)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, ObteRio.LanguageService.Instance.Translate("back_button", false));
            BindingContext = new RenewalViewModel(this, preRenewal);
        }
    }
}
