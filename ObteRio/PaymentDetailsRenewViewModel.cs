/*
 * View model for a policy renewal payment screen, built with Xamarin.Forms bindings. The
 * constructor reads the current Policy from the session and the values from a PreRenewal, sets
 * localized labels, builds the payment-method picker list and formats the amount due. The picker
 * index is later passed to method_payment, which sets which payment button is visible and records
 * PaymentMethod. Both commands run Pago.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;
using System.Windows.Input;

namespace ObteRio
{
    public partial class PaymentDetailsRenewViewModel : BaseViewModel
    {
        public Policy Policy { get; private set; }
        public string PolicyNumber { get; private set; }
        public string HolderName { get; private set; }
        public string AgentName { get; private set; }
        public string AgencyName { get; private set; }
        public string CurrentPremium { get; private set; }
        public string DueDate { get; private set; }
        public string PaymentFrequency { get; private set; }
        public ContentPage Page { get; private set; }
        public string AmountDue { get; private set; }
/// <summary>
/// Setting these visibility flags directly raises no change notification; only method_payment
/// notifies the bindings.
/// </summary>
public bool btnNewCardVisible { get; set; }

        public bool btnAchVisible { get; set; }

        public bool btnselectPaymentVisible { get; set; }
        CultureInfo culture = new CultureInfo("en-US");
public string PaymentMethod { get; set; }
        public string dato_payment_frequency { get; set; }
        public string str_bill_mode { get; set; }
        public string AmountDueView { get; private set; }
        public double ValAmountBalance { get; private set; }
        public List<string> MethodPayment { get; set; }
        public string Email { get; set; }
        public decimal AmountPay { get; set; }
        public ICommand NewCreditCardCommand { get; private set; }
        public ICommand NewElectronicCheckCommand { get; private set; }
        public string IsRenovacion { get; set; }
        public string StatusBalance { get; private set; }
        public string IsDobleRenovacion { get; private set; }
        public string RenovacionActiva { get; private set; }
        public string IssuerCode { get; private set; }
        public string Payment { get; private set; }
        /// <summary>
        /// Wraps AmountPay so bound views get a "NumbertoMoney" change notification. Setting
        /// AmountPay directly raises none.
        /// </summary>
        public decimal NumbertoMoney
        {
            get {
                return AmountPay; }
            set {
                AmountPay = value;
                OnPropertyChanged ("NumbertoMoney");
            }
        }

        public PaymentDetailsRenewViewModel(ContentPage Page, PreRenewal prerenew, string renovacionActiva)
        {
            // The session must hold a Policy under "policy"; otherwise Policy is null and the
            // property reads below throw.
            Policy = Session.Content["policy"] as Policy;
            CultureInfo culture = new CultureInfo("en-US");
            PolicyNumber = Policy.PolicyNumber;
            HolderName = Policy.ClientName;
            AgentName = Policy.AgentName;
            AgencyName = Policy.AgencyName;
            DueDate = Policy.PaidToDateFormated;
            CurrentPremium = prerenew.PrimaWithFee;

            Payment = _._("payment_details");

            // IsRenovacion is the inverse of the passed flag: "SI" gives "NO", and any other
            // value, including null, gives "SI". IsDobleRenovacion stays "NO".
            IsRenovacion = "NO";
            IsDobleRenovacion = "NO";
            RenovacionActiva = renovacionActiva;
            if (RenovacionActiva == "SI")
                IsRenovacion = "NO";
            else
                IsRenovacion = "SI";

            IssuerCode = prerenew.IssuerCode;
            // Issuer codes "263" and "741" use the payment_vgii label and all others use
            // payment_vg. Either one replaces the label assigned just above.
            if (prerenew.IssuerCode == "263" || prerenew.IssuerCode == "741")
            {
                Payment = _._("payment_vgii");
            }
            else
            {
                Payment = _._("payment_vg");
            }
            // Credit card is always at index 0, and electronic check is added at index 1 only when
            // Compania is not "124". method_payment relies on this order.
            MethodPayment = new List<string>();
            MethodPayment.Add(_._("pay_credit_card"));
            if (Policy.Compania != "124")
            {
                MethodPayment.Add(_._("pay_electronic_check"));
            }

            // An empty premium is turned into "0" so that the parse below receives a number.
            if (prerenew.PrimaWithFee == "0" || prerenew.PrimaWithFee == "")
                AmountDue = "0";
            else
                AmountDue = prerenew.PrimaWithFee;

            // A BillMode other than "12", "6", "3" or "1" leaves str_bill_mode null, so
            // PaymentFrequency is null and the frequency text in AmountDueView is empty.
            if (prerenew.BillMode == "12") { str_bill_mode = _._("annual"); }
            if (prerenew.BillMode == "6") { str_bill_mode = _._("semiannual"); }
            if (prerenew.BillMode == "3") { str_bill_mode = _._("quarterly"); }
            if (prerenew.BillMode == "1") { str_bill_mode = _._("monthly"); }
            PaymentFrequency = str_bill_mode;
            // The amount is parsed with en-US rules but formatted with N2 in the current culture.
            // Example: "1234.5" becomes 1234.5, which an en-US device shows as "1,234.50" and
            // AmountDueView as "$ 1,234.50 - <frequency> # 1". CurrentPremium is overwritten with
            // the rounded value.
            ValAmountBalance = double.Parse(AmountDue, culture);
            CurrentPremium = Math.Round(ValAmountBalance, 2, MidpointRounding.AwayFromZero).ToString("N2");
                AmountDueView =
                "$ " + Math.Round(ValAmountBalance, 2, MidpointRounding.AwayFromZero).ToString("N2") +
                " - " + str_bill_mode + " # 1";
            NewCreditCardCommand = new Command(Pago);
            NewElectronicCheckCommand = new Command(Pago);
        }

        /// <summary>
        /// Index 0 selects card ("cc"), 1 selects electronic check ("ec") and 2 shows the
        /// select-payment button but leaves PaymentMethod unchanged. Any other index changes
        /// nothing. Each case notifies all three flags so every bound button refreshes.
        /// </summary>
        public void method_payment(int selectedIndex)
        {
            switch (selectedIndex)
            {
                case 0:
                    // nueva tarjeta 
                    btnNewCardVisible = true;
                    btnAchVisible = false;
                    btnselectPaymentVisible = false;
                    OnPropertyChanged("btnNewCardVisible");
                    OnPropertyChanged("btnAchVisible");
                    OnPropertyChanged("btnselectPaymentVisible");
                    PaymentMethod = "cc";
                    break;
                case 1:
                    btnAchVisible = true;
                    btnNewCardVisible = false;
                    btnselectPaymentVisible = false;
                    OnPropertyChanged("btnAchVisible");
                    OnPropertyChanged("btnNewCardVisible");
                    OnPropertyChanged("btnselectPaymentVisible");
                    PaymentMethod = "ec";
                    break;
                case 2:
                    btnAchVisible = false;
                    btnNewCardVisible = false;
                    btnselectPaymentVisible = true;
                    OnPropertyChanged("btnAchVisible");
                    OnPropertyChanged("btnNewCardVisible");
                    OnPropertyChanged("btnselectPaymentVisible");
                    break;
                default:
                    break;
            }

        }
    }
}
