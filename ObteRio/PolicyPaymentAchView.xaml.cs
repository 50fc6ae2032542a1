/*
 * Builds the page's controls, then binds them to a view model built from this page and the given
 * payment.
 */
namespace ObteRio
{
	public partial class PaymentAchView : RalsavoContentPage
	{
		public PaymentAchView (PolicyPay pay)
		{
			InitializeComponent ();

			BindingContext = new PaymentAchViewModel(this, pay);
		}
	}
}
