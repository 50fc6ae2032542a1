using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HomeView : RalsavoContentPage
	{
		
	}
}
