/*
 * Shows payment details for a renewal: the constructor builds a view model from the pre-renewal
 * data and active-renewal flag, sets a translated back-button title and binds the page, and picker
 * changes pass the selected index to that view model.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentDetailsViewRenew : RalsavoContentPage
    {
        PaymentDetailsRenewViewModel dataRenew;
        private ILanguageService LanguageService { get; set; }

        public PaymentDetailsViewRenew(PreRenewal informationRenewsal, string renovacionActiva)
        {
            InitializeComponent();
            // The view model also receives this page.
            dataRenew = new PaymentDetailsRenewViewModel(this, informationRenewsal, renovacionActiva);
            LanguageService = ObteRio.LanguageService.Instance;
            NavigationPage.SetBackButtonTitle(this, LanguageService.Translate("back_button", false));
            BindingContext = dataRenew;
        }

        async void Payment_Changed(object sender, EventArgs e)
        {
            var picker = sender as Picker;
            // A Xamarin.Forms picker reports -1 when nothing is selected, and that value is passed
            // on unchanged.
            dataRenew.method_payment(picker.SelectedIndex);
        }
    }
}
