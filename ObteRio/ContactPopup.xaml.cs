/*
 * Shows a popup page whose binding context is a ContactPopupModel built with this page, and runs
 * the model's CheckCanComment each time the page appears.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactPopup : PopupPage
    {
        ContactPopupModel _bindingContext;
        public ContactPopup()
        {
            InitializeComponent();
            _bindingContext = new ContactPopupModel(this);
            BindingContext = _bindingContext;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, not only the first.
            _bindingContext.CheckCanComment();
        }
    }
}
