/*
 * Shows a welcome page bound to a new WelcomeViewModel, with the navigation bar hidden.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WelcomeView : ContentPage
    {
        public WelcomeView()
        {
            // Assigned before InitializeComponent so the XAML bindings resolve against it.
            BindingContext = new WelcomeViewModel();

            InitializeComponent();
            //Esconder barra de navegación
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
