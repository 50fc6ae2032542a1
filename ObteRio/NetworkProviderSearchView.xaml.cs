/*
 * A Xamarin.Forms page that builds a NetworkProviderSearchViewModel from the given search choices
 * and makes it the binding context. Country changes go on to the view model. Each time the page
 * appears, it subscribes to "type" and "specialite" messages, putting the text it gets into the
 * matching entry and passing the sender on to the view model.
 */
using Xamarin.Forms;

namespace ObteRio
{
    public partial class NetworkProviderSearchView : RalsavoContentPage
    {
        ILanguageService LanguageService { get; set; }
        NetworkProviderSearchViewModel networkProviderSearch;

        public NetworkProviderSearchView(ProviderSearch searchChoices)
        {
            InitializeComponent();
            LanguageService = ObteRio.LanguageService.Instance;

            NavigationPage.SetBackButtonTitle(this, LanguageService.Translate("back_button"));

            // The view model gets this page as well as the search choices.
            networkProviderSearch = new NetworkProviderSearchViewModel(this,searchChoices);
            BindingContext = networkProviderSearch;                
        }

        async void Country_Changed(object sender, System.EventArgs e)
        {
            await networkProviderSearch.select_country();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            MessagingCenter.Subscribe<object, string>(this, "type", (obj, s) => {

                entryType.Text = s;
                // The view model gets the message sender, while the string only fills the entry.
                networkProviderSearch.GetDataSelectType(obj);
            });

            MessagingCenter.Subscribe<object, string>(this, "specialite", (obj, s) => {

                entrySpecialite.Text = s;
                networkProviderSearch.GetDataSelectSpecialite(obj);

            });
        }
    }
}
