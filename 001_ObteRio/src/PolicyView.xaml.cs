using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
    public partial class PolicyView : ContentPage
    {
        private TabbedPage _tabbedPage;

        public PolicyView(TabbedPage tabs)
        {
            _tabbedPage = tabs;
            InitializeComponent();
            this.BindingContext = new PolicyViewModel();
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
