using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AgentView : ContentPage
	{
		public AgentView()
		{
			InitializeComponent();

			// Supplies ImBeautiful, AgentName, AgencyName, Website and email list for XAML
			// bindings.
			BindingContext = new AgentViewModel ();
		}
	}
}
