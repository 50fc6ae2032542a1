using System.Globalization;
using Xamarin.Forms;

namespace ObteRio
{
    /// <summary>
    /// The payment step of the payment details screen: the amount, e-mail and chosen method go on
    /// as a PolicyPay to the card form ("cc") or the electronic-check form ("ec").
    /// </summary>
    public partial class PaymentDetailsViewModel
    {
        async void Pago()
        {
            var pay = new PolicyPay
            {
                PolicyNumber = PolicyNumber,
                NombreTitular = HolderName,
                AmountPay = AmountPay.ToString(CultureInfo.InvariantCulture),
                Email = Email,
                PaymentMethod = PaymentMethod,
                BalancePendiente = AmountDue,
                StatusBalance = StatusBalance,
                IsRenovacion = IsRenovacion,
                IssuerCode = IssuerCode
            };
            await PageService.PushAsync(PaymentMethod == "cc" ? (Page)new PaymentCreditCardView(pay) : new PaymentAchView(pay));
        }
    }

    /// <summary>
    /// The same step for a renewal payment, which also carries the renewal flags.
    /// </summary>
    public partial class PaymentDetailsRenewViewModel
    {
        async void Pago()
        {
            var pay = new PolicyPay
            {
                PolicyNumber = PolicyNumber,
                NombreTitular = HolderName,
                AmountPay = AmountPay.ToString(CultureInfo.InvariantCulture),
                Email = Email,
                PaymentMethod = PaymentMethod,
                BalancePendiente = AmountDue,
                StatusBalance = StatusBalance,
                IsRenovacion = IsRenovacion,
                IsDobleRenovacion = IsDobleRenovacion,
                RenovacionActiva = RenovacionActiva,
                IssuerCode = IssuerCode
            };
            await PageService.PushAsync(PaymentMethod == "cc" ? (Page)new PaymentCreditCardView(pay) : new PaymentAchView(pay));
        }
    }
}
