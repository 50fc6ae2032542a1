/*
 * Loads the page's compiled XAML layout, then binds it to a new ProfileViewModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObteRio;

namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileView : RalsavoContentPage
    {
        public ProfileView()
        {
            InitializeComponent();

            // Each page instance gets its own view model, which the XAML bindings read from.
            BindingContext = new ProfileViewModel();
        }
    }
}
