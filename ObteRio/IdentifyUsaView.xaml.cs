/*
 * Builds the page from XAML, sets its back-button title from the shared language service, then
 * binds a view model that receives this page.
 */
using Xamarin.Forms;

namespace ObteRio
{
    public partial class IdentifyUsaView : RalsavoContentPage
    {
        private ILanguageService LanguageService { get; set; }

        public IdentifyUsaView()
        {
            InitializeComponent();
            // Must be assigned before the back-button call below, which reads it.
            this.LanguageService = ObteRio.LanguageService.Instance;

            NavigationPage.SetBackButtonTitle(this, this.LanguageService.Translate("back_button", false));

            this.BindingContext = new IdentifyusaViewModel(this);

        }       
    }
}
