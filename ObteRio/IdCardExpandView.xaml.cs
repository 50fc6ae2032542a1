/*
 * Shows a policy member's ID card on an expanded page, backed by a view model built from that
 * member, and sends landscape-on and landscape-off messages as the page appears and disappears.
 */
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IdCardExpandView : RalsavoContentPage
    {
        ILanguageService LanguageService { get; set; }
        public IdCardExpandView(PolicyMember _member)
        {
            InitializeComponent();
            BindingContext = new IdCardExpandViewModel(this, _member);

            this.LanguageService = ObteRio.LanguageService.Instance;
            // The translated title shows on the back button of pages pushed above this one.
            NavigationPage.SetBackButtonTitle(this, LanguageService.Translate("back_button"));

        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            MessagingCenter.Send(this, "SetLandscapeModeOn");
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Send(this, "SetLandscapeModeOff");
            // Removes any subscriptions this page holds for the off message, for either sender
            // type.
            MessagingCenter.Unsubscribe<IdCardExpandView>(this, "SetLandscapeModeOff");
            MessagingCenter.Unsubscribe<HomeView>(this, "SetLandscapeModeOff");
        }
    }
}
