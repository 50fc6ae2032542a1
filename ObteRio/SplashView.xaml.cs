/*
 * Splash page that creates its SplashViewModel, which starts the session check, before loading its
 * XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class SplashView : ContentPage
	{
		public SplashView ()
		{
			BindingContext = new SplashViewModel();

			InitializeComponent ();
		}
	}
}
