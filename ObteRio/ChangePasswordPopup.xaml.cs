/*
 * Popup page that builds its own view model, binds to it, and has it re-check the passwords each
 * time the popup appears.
 */
using Xamarin.Forms;
using Rg.Plugins.Popup.Pages;

namespace ObteRio
{
    public partial class ChangePasswordPopup : PopupPage
    {
        private ChangePasswordPopupModel _bindingContext;

        public ChangePasswordPopup()
        {
            InitializeComponent();


            _bindingContext = new ChangePasswordPopupModel(this);
            this.BindingContext = _bindingContext;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs after the base call, on every appearance rather than once at construction.
            _bindingContext.CheckPasswords();

        }
    }
}
