/*
 * Page code-behind whose constructor only builds the controls declared in its precompiled XAML.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LogoutView : ContentPage
	{
		public LogoutView()
		{
			InitializeComponent();
		}
	}
}
