/*
 * Binds this page to a PaymentDetailsViewModel built from an AmountBalanceEva record and passes
 * the payment picker's selection to that view model.
 */
using System;
using Xamarin.Forms;

namespace ObteRio
{
    public partial class PaymentDetailsView : RalsavoContentPage
    {
        private PaymentDetailsViewModel paymentdetail;
        public PaymentDetailsView (AmountBalanceEva datos )
		{
			InitializeComponent ();
            paymentdetail = new PaymentDetailsViewModel(this, datos);
            // Must be assigned before the next line, which translates the back button title
            // through it.
            LanguageService = ObteRio.LanguageService.Instance;
            NavigationPage.SetBackButtonTitle(this, LanguageService.Translate("back_button", false));
            BindingContext = paymentdetail; 
        }

        private ILanguageService LanguageService { get; set; }

        private async void Payment_Changed(object sender, EventArgs e)
        {
            Picker picker = sender as Picker;
            // SelectedIndex is -1 when nothing is selected and is passed on unchanged.
            paymentdetail.method_payment(picker.SelectedIndex);
        }
    }
}
