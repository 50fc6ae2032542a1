/*
 * Popup page code-behind that loads its compiled XAML layout, then binds it to a model built with
 * this page.
 */
using Rg.Plugins.Popup.Pages;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AgentPopup : PopupPage
    {
        public AgentPopup()
        {
            InitializeComponent();
            // Bindings declared in the XAML resolve against this model, which receives the page
            // instance itself.
            BindingContext = new AgentPopupModel(this);
        }
    }
}
