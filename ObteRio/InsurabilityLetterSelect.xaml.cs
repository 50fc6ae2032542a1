/*
 * Popup page that loads its compiled XAML, then creates its view model with a reference back to
 * itself and binds its controls to that model.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InsurabilityLetterSelect : PopupPage
    {
        /// <summary>
        /// Same instance that is assigned to BindingContext.
        /// </summary>
        private InsurabilityLetterSelectModel _bindingContext;
        public InsurabilityLetterSelect()
        {
            InitializeComponent();
            _bindingContext = new InsurabilityLetterSelectModel(this);
            BindingContext = _bindingContext;

        }
    }
}
