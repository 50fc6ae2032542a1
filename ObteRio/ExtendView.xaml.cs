/*
 * Xamarin.Forms page code-behind that loads its XAML, sets a translated back-button title, and
 * binds a fresh ExtendViewModel.
 */
using Xamarin.Forms;

namespace ObteRio
{
    public partial class ExtendView : ContentPage
    {
        private ILanguageService LanguageService { get; set; }
        public ExtendView()
        {
            InitializeComponent();
            LanguageService = ObteRio.LanguageService.Instance;
            // The title applies to the back button shown on pages pushed from this page.
            NavigationPage.SetBackButtonTitle(this, LanguageService.Translate("back_button", false));

            BindingContext = new ExtendViewModel();
        }
    }
}
