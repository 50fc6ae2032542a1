/*
 * Builds the page that shows provider network search results, loading its XAML, setting a
 * translated back-button title, and binding it to a view model made from this page and the given
 * data.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObteRio;

namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NetworkProviderSearchResultView : RalsavoContentPage
    {
        private NetworkProviderSearchResultViewModel networkproviderSearchResult;
        private ILanguageService LanguageService { get; set; }

        public NetworkProviderSearchResultView(ProviderNetworkData[] providerNetworkData)
        {
            InitializeComponent();
            this.LanguageService = ObteRio.LanguageService.Instance;
            // This title is the back-button text on pages pushed after this one.
            NavigationPage.SetBackButtonTitle(this, this.LanguageService.Translate("back_button", false));
            networkproviderSearchResult = new NetworkProviderSearchResultViewModel(this, providerNetworkData);
            // XAML bindings resolve against this view model.
            BindingContext = networkproviderSearchResult;
        }
    }
}
