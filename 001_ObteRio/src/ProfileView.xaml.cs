using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObteRio;
using Plugin.Media;
using Plugin.Media.Abstractions;

namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileView : RalsavoContentPage
    {
        public ProfileView()
        {
            InitializeComponent();

            // Each page instance creates its own ProfileViewModel, which supplies every XAML
            // binding on this page.
            BindingContext = new ProfileViewModel();
        }
    }
}
