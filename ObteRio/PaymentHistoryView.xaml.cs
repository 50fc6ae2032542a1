/*
 * Page that shows payment history for the given policy periods: the constructor builds a view
 * model from the periods and the page itself and binds it, and period-change events are passed to
 * that view model.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PaymentHistoryView : RalsavoContentPage
	{
        private PaymentHistoryViewModel paymentHistoryViewModel;

        private ILanguageService LanguageService { get; set; }


        public PaymentHistoryView(PolicyPeriod[] policyPeriod)
        {
            InitializeComponent();

            LanguageService = ObteRio.LanguageService.Instance;
            // This sets the back button text shown on pages pushed on top of this one.
            NavigationPage.SetBackButtonTitle(this, this.LanguageService.Translate("back_button"));

            paymentHistoryViewModel = new PaymentHistoryViewModel(this, policyPeriod);
            BindingContext = paymentHistoryViewModel;
        }

        private async void Period_Changed(object sender, EventArgs e)
        {
            // Runs the view model's period selection whenever the period input raises a change.
            await this.paymentHistoryViewModel.select_period();
        }
    }
}
