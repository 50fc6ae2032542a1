/*
 * Page bound to a new AgentViewModel that pushes "Agent_view" to AppConfig on appearing and pops
 * it on disappearing.
 */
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

			BindingContext = new AgentViewModel ();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			AppConfig.PushModule("Agent_view");
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();

			// Uses the same name pushed in OnAppearing, keeping the two calls paired.
			AppConfig.PopModule("Agent_view");
		}
	}
}
