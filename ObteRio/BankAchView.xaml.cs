/*
 * A page built from its XAML layout whose constructors take the shared language service, set the
 * translated back-button caption and bind a new BankAchViewModel that receives this page.
 */
using System.Net.Http;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BankAchView : RalsavoContentPage
    {
        /// <summary>
        /// Assigned in each constructor from the shared instance before it is used for translation.
        /// </summary>
        private ILanguageService LanguageService { get; set; }
        public BankAchView()
        {
            InitializeComponent();

            this.LanguageService = ObteRio.LanguageService.Instance;

            NavigationPage.SetBackButtonTitle(this, LanguageService.Translate("back_button", false));
            BindingContext = new BankAchViewModel(this);
        }
        /// <summary>
        /// Same steps as the parameterless constructor, but the view model also receives the given
        /// bank information string.
        /// </summary>
        public BankAchView(string bankInformation)
        {
            InitializeComponent();

            this.LanguageService = ObteRio.LanguageService.Instance;

            NavigationPage.SetBackButtonTitle(this, LanguageService.Translate("back_button", false));
            BindingContext = new BankAchViewModel(this,bankInformation);
        }
    }
}
