using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PolicyView : ContentPage
    {
        private TabbedPage _tabbedPage;

        public PolicyView(TabbedPage tabs)
        {
            _tabbedPage = tabs;
            InitializeComponent();
            this.BindingContext = new PolicyViewModel();
            view_policy.Source = ((PolicyViewModel)BindingContext).PolicySource;
        }

        /// <summary>
        /// Closes whatever the member opened inside the web view and shows the policy again.
        /// </summary>
        void navBottomSheet(object sender, System.EventArgs e)
        {
            view_policy.Source = ((PolicyViewModel)BindingContext).PolicySource;
        }

        /// <summary>
        /// Skips InitializeComponent and BindingContext, so this page gets no XAML content,
        /// bindings or tab reference.
        /// </summary>
        public PolicyView()
        {
        }
    }
}
