/*
 * Shows provider search results: the constructor loads the XAML, sets a translated back-button
 * title, and binds the page to a view model built from the given providers and agreements.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProviderSearchResultView : RalsavoContentPage
    {
        private ProviderSearchResultViewModel providerSearchResult;

        private ILanguageService LanguageService { get; set; }

        public ProviderSearchResultView(ProviderData[] providerData, List<string> agreements)
        {
            this.InitializeComponent();
            
            this.LanguageService = ObteRio.LanguageService.Instance;
            NavigationPage.SetBackButtonTitle(this, this.LanguageService.Translate("back_button", false));

            // The view model gets a reference to this page along with the search data.
            providerSearchResult = new ProviderSearchResultViewModel(this, providerData, agreements);

            this.BindingContext = providerSearchResult;
        }
    }
}
