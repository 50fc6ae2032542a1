/*
 * Shows a popup page bound to a DeductiblePopupModel, built either from four separate strings or
 * from one Deductible, with the page passed to the model.
 */
using Rg.Plugins.Popup.Pages;

using Xamarin.Forms.Xaml;

namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeductiblePopup : PopupPage
    {
        /// <summary>
        /// Typed reference to the same model assigned to BindingContext.
        /// </summary>
        DeductiblePopupModel _bindingContext;

        public DeductiblePopup(string da_in_usa, string da_out_usa, string pd_in_usa, string pd_out_usa)
        {
            InitializeComponent();

            // Passes the page itself so the model can refer back to it.
            _bindingContext = new DeductiblePopupModel(this, da_in_usa, da_out_usa, pd_in_usa, pd_out_usa);
            BindingContext = _bindingContext;
        }

        public DeductiblePopup(Deductible deductible)
        {
            InitializeComponent();

            _bindingContext = new DeductiblePopupModel(this, deductible);
            BindingContext = _bindingContext;
        }

    }
}
