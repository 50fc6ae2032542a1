/*
 * Builds a page that loads its XAML, sets a translated back-button title from a shared language
 * service, and binds a view model created with this page.
 */
using Xamarin.Forms;

namespace ObteRio
{
    public partial class EobView : ContentPage
    {
        ILanguageService LanguageService { get; set; }

        public EobView()
        {
            InitializeComponent();
            LanguageService = ObteRio.LanguageService.Instance;
            // The title is shown on the back button of pages pushed on top of this one, not on
            // this page itself.
            NavigationPage.SetBackButtonTitle(this, LanguageService.Translate("back_button"));
            BindingContext = new EobViewModel(this);
        }
    }
}
