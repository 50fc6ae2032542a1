/*
 * A popup page that builds its own view model from the provider name, tax id and service date,
 * binds to it, and asks it to recheck commenting whenever shown.
 */
using Xamarin.Forms.Xaml;

namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendProviderIdPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        SendProviderIdPopupModel _bindingContext;

        public SendProviderIdPopup(string nom_proveedor, string taxid, string fecha_servicio)
        {
            InitializeComponent();

            this._bindingContext = new SendProviderIdPopupModel(this, nom_proveedor, taxid, fecha_servicio);

            this.BindingContext = this._bindingContext;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance rather than once in the constructor, so the check repeats
            // each time the popup is shown.
            this._bindingContext.CheckCanComment();
        }
    }
}
