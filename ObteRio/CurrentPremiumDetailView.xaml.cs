/*
 * Builds the XAML-defined page and binds its controls to a view model created from this page and
 * the given premium detail.
 */
using Xamarin.Forms.Xaml;

namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CurrentPremiumDetailView : RalsavoContentPage
    {

        ILanguageService LanguageService { get; set; }


        public CurrentPremiumDetailView(PolicyDetailPremium policyDetailPremium)
        {
            InitializeComponent();

            // Assigned after InitializeComponent, so the XAML controls already exist when their
            // bindings pick up this view model.
            BindingContext = new CurrentPremiumDetailViewModel(this, policyDetailPremium);
        }
    }
}
