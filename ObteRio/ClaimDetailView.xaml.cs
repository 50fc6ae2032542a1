/*
 * Builds a page that loads its XAML, sets the back-button title to translated text, and binds a
 * view model that is given the page itself.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimDetailView : RalsavoContentPage
    {

        private ILanguageService LanguageService { get; set; }

        public ClaimDetailView()
        {
            InitializeComponent();

            LanguageService = ObteRio.LanguageService.Instance;

            // Needs LanguageService assigned on the line above.
            NavigationPage.SetBackButtonTitle(this, LanguageService.Translate("back_button"));

            BindingContext = new ClaimDetailViewModel(this);

        }
    }
}
