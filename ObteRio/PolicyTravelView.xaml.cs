/*
 * Xamarin.Forms page that keeps the tabbed page it is given, builds its XAML layout, sets a
 * translated back-button title and binds to a new PolicyTravelViewModel.
 */
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Skip)]
    public partial class PolicyTravelView : ContentPage
    {
        TabbedPage _tabbedPage;

        private ILanguageService LanguageService { get; set; }


        public PolicyTravelView(TabbedPage tabs)
        {
            _tabbedPage = tabs;

            InitializeComponent();


            // Must be assigned before the Translate call below, which reads this property.
            this.LanguageService = ObteRio.LanguageService.Instance;

            // Sets the back-button text shown on pages pushed on top of this one.
            NavigationPage.SetBackButtonTitle(this, LanguageService.Translate("back_button", false));

            BindingContext = new PolicyTravelViewModel();
        }

        public PolicyTravelView()
        {
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
