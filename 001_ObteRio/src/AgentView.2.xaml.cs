using Rg.Plugins.Popup.Extensions;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObteRio.Properties;
using Xamarin.Essentials;

namespace ObteRio
{
    public partial class AgentView : ContentPage
    {


        /// <summary>
        /// Code-behind page for an agent's contact details; all displayed data comes from the view
        /// model built here.
        /// </summary>
        public AgentView()
        {
            InitializeComponent();
            BindingContext = new AgentViewModel();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Pushed on appear and popped on disappear so the module name stays paired while this
            // page is visible.
            AppConfig.PushModule("Agent_view");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            AppConfig.PopModule("Agent_view");
        }
    }
}
