/*
 * Loads the app's XAML resources, then shows the splash view as the first page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
	public partial class App : Application
	{
        public App()
        {
            InitializeComponent();

            MainPage = new SplashView();
        }
    }
}
