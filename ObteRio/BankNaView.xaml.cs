/*
 * A Xamarin.Forms page that loads its compiled XAML, sets a translated back-button title and binds
 * to a BankNaViewModel, optionally passing it a bank information string.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BankNaView : RalsavoContentPage
    {
        ILanguageService LanguageService { get; set; }

        public BankNaView()
        {
            InitializeComponent();

            LanguageService = ObteRio.LanguageService.Instance;
            // In Xamarin.Forms this title shows on the back button of pages pushed on top of this
            // one.
            NavigationPage.SetBackButtonTitle(this, LanguageService.Translate("back_button"));

            BindingContext = new BankNaViewModel(this);
        }

        public BankNaView(string bankInformation)
        {
            InitializeComponent();

            LanguageService = ObteRio.LanguageService.Instance;
            NavigationPage.SetBackButtonTitle(this, LanguageService.Translate("back_button"));

            // Same setup as the parameterless constructor, but the view model also receives the
            // bank information string.
            BindingContext = new BankNaViewModel(this, bankInformation);
        }
    }
}
