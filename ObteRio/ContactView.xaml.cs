/*
 * Contact page that translates its back-button title through the shared language service and binds
 * to a fresh contact view model.
 */
using Xamarin.Forms;

namespace ObteRio
{
    public partial class ContactView : ContentPage
    {
        ILanguageService LanguageService { get; set; }
        public ContactView()
        {
            InitializeComponent();
            
            LanguageService = ObteRio.LanguageService.Instance;
            // The title is used for the back button on pages pushed on top of this one.
            NavigationPage.SetBackButtonTitle(this, LanguageService.Translate("back_button", false));

            BindingContext = new ContactViewModel();
        }
    }
}
