/*
 * Page code-behind that loads its layout, then binds a payment view model.
 */
namespace ObteRio
{
    public partial class PaymentCreditCardView : RalsavoContentPage
    {
        public PaymentCreditCardView(PolicyPay pay)
        {
            InitializeComponent();
            // The view model gets both this page and the payment.
            this.BindingContext = new PaymentCreditCardViewModel(this, pay);
        }
    }
}
