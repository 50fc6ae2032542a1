/*
 * Shows medical case details in a popup whose binding context is a view model built from the page
 * and the details array.
 */
using Newtonsoft.Json;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MedicalCaseDetailPopup : PopupPage
    {
        MedicalCaseDetailPopupModel _bindingContext;
        public MedicalCaseDetailPopup(MedicalCaseDetail[] medicalCase)
        {
            InitializeComponent();
            _bindingContext = new MedicalCaseDetailPopupModel(this, medicalCase);
            BindingContext = _bindingContext;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This runs on each appearance, not only at construction, so CheckCanComment is called
            // again every time the popup is shown.
            _bindingContext.CheckCanComment();
        }
    }
}
