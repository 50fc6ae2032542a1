/*
 * Builds the display state of a policy payment screen from the Policy stored in
 * Session.Content["policy"] and a balance object of three optional row arrays. The constructor
 * fills the policy fields and sets payment-entry defaults, then calls get_amount_balance. That
 * method converts the arrays into typed lists and sets the amount-due text and the visibility
 * flags from the first row of each. The constructor then builds the payment method list and the
 * two commands, and works out CurrentPremium from the bill mode, discounts and fee. Later,
 * method_payment receives a picker index and switches the button flags and PaymentMethod.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;
using System.Windows.Input;

namespace ObteRio
{
    public partial class PaymentDetailsViewModel : BaseViewModel
    {
        /// <summary>
        /// Copied from Session.ImBeautiful in the constructor; nothing else here reads or changes
        /// it.
        /// </summary>
        public bool ImBeautiful { get; set; }
       
        public Policy Policy { get; private set; }
        /// <summary>
        /// Holds the raw object last given to get_amount_balance. The Data, Data2 and Data3 null
        /// and length checks read this object, not the converted lists.
        /// </summary>
        public AmountBalanceEva AmountBalance { get; private set; }
        public string PolicyNumber { get; private set; }
        public string HolderName { get; private set; }
        public string AgentName{ get; private set; }
        public string AgencyName { get; private set; }
        public string PaymentFrequency { get; private set; }
        public string CurrentPremium { get; private set; }
        public string DueDate { get; private set; }
        public string AmountDueView { get; private set; }
        /// <summary>
        /// Written with the default ToString, so it uses the current culture and has no fixed
        /// decimals. For example, 80.5 gives "80.5" under en-US.
        /// </summary>
        public string AmountDue { get; private set; }
        /// <summary>
        /// StatusId of the first balance row as text. It stays null when Data is null or empty.
        /// </summary>
        public string StatusBalance { get; private set; }
        public decimal AmountPay { get; set; }

        
        /// <summary>
        /// Bound alias of AmountPay that raises the change notice; AmountPay itself does not.
        /// </summary>
        public decimal NumbertoMoney
        {
            get { return AmountPay; }
            set
            {
                AmountPay = value;
                OnPropertyChanged("NumbertoMoney");
            }
        }

        /// <summary>
        /// Set to empty in the constructor. It is hidden together with the amount entry when a
        /// modification or credit row exists.
        /// </summary>
        public string Email { get; set; }
        public string SelectOption { get; private set; }
        public string PaymentMethod { get; set; }
        public string IsRenovacion { get; set; }
        public string IssuerCode { get; private set; }
        public List<string> MethodPayment { get; set; }
        public ICommand NewCreditCardCommand { get; private set; }
        public ICommand NewElectronicCheckCommand { get; private set; }
        /// <summary>
        /// All three button flags start false and only method_payment changes them. Their setters
        /// raise no change notice.
        /// </summary>
        public bool btnNewCardVisible { get; set; }
        public bool btnAchVisible { get; set; }
        public bool btnselectPaymentVisible { get; set; }
        public ContentPage Page { get; private set; }
        /// <summary>
        /// Read by get_amount_balance. The constructor declares a local culture with the same
        /// settings, which hides this field inside the constructor.
        /// </summary>
        CultureInfo culture = new CultureInfo("en-US");
        /// <summary>
        /// get_amount_balance creates new lists on every call, so earlier contents are dropped
        /// rather than merged.
        /// </summary>
        public List<AmountBalanceData> valAmountBalanceData { get; private set; }
        public List<AmountBalanceModification> valAmountBalanceModification { get; private set; }
        public List<AmountBalanceCredit> valAmountBalanceCredit { get; private set; }
        /// <summary>
        /// The Gl variants are chosen when the first modification or credit row has IssuerId 5. The
        /// plain variants are used for any other id.
        /// </summary>
        public bool IsVisibleModification { get; set; }
        public bool IsVisibleCredit { get; set; }
        public bool IsVisibleModificationGl { get; set; }
        public bool IsVisibleCreditGl { get; set; }
        /// <summary>
        /// These four flags move together: all true while payment entry is allowed, all false once
        /// a modification or credit row is present.
        /// </summary>
        public bool IsVisibleAmountPay { get; set; }
        public bool IsVisibleEmail { get; set; }
        public bool IsVisibleMethodPayment { get; set; }
        public bool IsEnabledSend { get; set; }

        /// <summary>
        /// Builds the screen from the session policy and the balance data. If datos.Data is null,
        /// AmountDue stays "0" and AmountDueView stays "$0.00".
        /// </summary>
        public PaymentDetailsViewModel(ContentPage Page, AmountBalanceEva datos)
        {
            // Parsing with this en-US culture means "1234.5" reads the same on any device.
            CultureInfo culture = new CultureInfo("en-US");
            ImBeautiful = Session.ImBeautiful;
            this.Page = Page;
            // Starts at 0 and collects the premium, then the optional fee. If BillMode matches no
            // case but the months match, the fee alone is shown, e.g. fee 25 gives "$ 25.00".
            double dato_payment = 0;
            // Going through NumbertoMoney raises a change notice for the zeroed amount.
            NumbertoMoney = decimal.Zero;
            Email = "";
            // Requires Session.Content["policy"] to hold a Policy. Otherwise the cast yields null
            // and the next line throws a NullReferenceException.
            Policy = Session.Content["policy"] as Policy;
            // Placeholder values. get_amount_balance replaces both only when Data has at least one
            // row.
            AmountDue = "0";
            AmountDueView = "$0.00";
            PolicyNumber = Policy.PolicyNumber;
            HolderName = Policy.ClientName;
            AgentName = Policy.AgentName;
            AgencyName = Policy.AgencyName;
            DueDate = Policy.PaidToDateFormated;
            IsRenovacion = "NO";
            // Set from the same Compania field that decides below whether electronic check is
            // offered.
            IssuerCode = Policy.Compania;
            // These defaults show the payment entry. They must be set before get_amount_balance,
            // which may hide it again.
            IsVisibleModification = false;
            IsVisibleCredit = false;
            IsVisibleModificationGl = false;
            IsVisibleCreditGl = false;
            IsVisibleAmountPay = true;
            IsVisibleEmail = true;
            IsVisibleMethodPayment = true;
            IsEnabledSend = true;
            // Must run after the defaults above and before the premium code. It reads datos.Data
            // directly, so datos must not be null.
            get_amount_balance(datos);
           
            // List order is what method_payment relies on: index 0 is the card and index 1 is
            // electronic check. Index 1 exists only when Compania is not "124".
            MethodPayment = new List<string>();
            MethodPayment.Add(_._("pay_credit_card"));
            if (Policy.Compania != "124")
            {
                MethodPayment.Add(_._("pay_electronic_check"));
            }

            SelectOption = _._("select_option");
            
            // No payment button is visible until a method is picked through method_payment.
            btnNewCardVisible = false;
            btnAchVisible = false;
            btnselectPaymentVisible = false;
            // Both commands run the same Pago handler, which tells the methods apart only through
            // PaymentMethod.
            NewCreditCardCommand = new Command(Pago);
            NewElectronicCheckCommand = new Command(Pago);
        
        // Policy.BillMode counts months per payment (12, 6, 3, 1). BillModeId in the balance rows
        // uses 1 annual to 4 monthly instead. Any other BillMode leaves the premium at 0 and
        // PaymentFrequency null.
        switch (Policy.BillMode)
        {
            case 12:
                PaymentFrequency = _._("annual");
                // Only the exact string "0" means no discount. In that case the undiscounted
                // premium for the same frequency is used. The same rule applies to every frequency
                // below.
                if (Policy.DiscountAnnual != "0")
                {
                    dato_payment = double.Parse(Policy.DiscountAnnual, culture);
                }
                else
                {
                    dato_payment = double.Parse(Policy.Anuual, culture);
                }
                break;
            case 6:
                PaymentFrequency = _._("semiannual");
                if (Policy.DiscountSemiAnnual != "0")
                {
                    dato_payment = double.Parse(Policy.DiscountSemiAnnual, culture);
                }
                else
                {
                    dato_payment = double.Parse(Policy.Semiannual, culture);
                }
                break;
            case 3:
                PaymentFrequency = _._("quarterly");
                if (Policy.DiscountQuarterly != "0")
                {
                    dato_payment = double.Parse(Policy.DiscountQuarterly, culture);
                }
                else
                {
                    dato_payment = double.Parse(Policy.Quaterly, culture);
                }
                break;
            case 1:
                PaymentFrequency = _._("monthly");
                if (Policy.DiscountMonthly != "0")
                {
                    dato_payment = double.Parse(Policy.DiscountMonthly, culture);
                }
                else
                {
                    dato_payment = double.Parse(Policy.Monthly, culture);
                }
                break;
            default:
                break;
        }
            // Only the Month of each converted date is used below.
            DateTime dt_paidtodate = Convert.ToDateTime(Policy.PaidToDate);
            DateTime dt_effectivedate = Convert.ToDateTime(Policy.EffectiveDate);
            int valPaidToDate = dt_paidtodate.Month;
            // The policy fee is added only when the paid-to date falls in the same calendar month
            // as the effective date; the year is not compared. Example: premium 100 plus fee 25
            // shows "$ 125.00".
            if (dt_effectivedate.Month == valPaidToDate)
            {
                dato_payment = dato_payment + double.Parse(Policy.PolicyFee, culture);
            }
            // Rounded half away from zero, then formatted with N2 under the current culture. Under
            // en-US, 1234.5 shows as "$ 1,234.50".
            CurrentPremium = "$ " + Math.Round(dato_payment, 2, MidpointRounding.AwayFromZero).ToString("N2");

        }
        
        /// <summary>
        /// Turns the raw rows into three lists: Data holds balances, Data2 pending modifications
        /// and Data3 credits. Only the first entry of each list decides what is shown.
        /// </summary>
        public void get_amount_balance ( AmountBalanceEva datos)
        {
            double dato_bal;
            string str_bill_mode = "";
            // Stored before conversion, so the later checks can tell a null array from an empty
            // one.
            AmountBalance = datos;

          // Each list is always created and stays empty when its source array is null, so bindings
          // never see a null list.
          valAmountBalanceData = new List<AmountBalanceData>();
            if (AmountBalance.Data != null)
            {
                for (int i = 0; i < AmountBalance.Data.Length; i++)
                {
                    // Each row is a dictionary keyed by dotted field paths. Text fields use "as
                    // string", which yields null for any non-string value. Numeric fields go
                    // through returnValueLong, which yields 0 when the lookup or cast fails.
                    AmountBalanceData data = new AmountBalanceData()
                    {
                        Amount = AmountBalance.Data[i]["amount"] as string,
                        StatusDescription = AmountBalance.Data[i]["statusId.description"] as string,
                        Version = returnValueLong(AmountBalance.Data[i], "version"),
                        AmountBalance = AmountBalance.Data[i]["amountBalance"] as string,
                        BeginDate = AmountBalance.Data[i]["beginDate"] as string,
                        BillModeId = returnValueLong(AmountBalance.Data[i], "polPolicyId.currentPolicyId.billMode.id"),
                        AmountPaid = AmountBalance.Data[i]["amountPaid"] as string,
                        BillStatusId = AmountBalance.Data[i]["polPolicyId.currentPolicyId.billStatusId.code"] as string,
                        CompanyNamme = AmountBalance.Data[i]["polPolicyId.issuerId.companyName"] as string,
                        IssuerId = AmountBalance.Data[i]["polPolicyId.issuerId.id"] as string,
                        Id = returnValueLong(AmountBalance.Data[i], "id"),
                        CreditAmount = AmountBalance.Data[i]["creditAmount"] as string,
                        paymentNumber = returnValueLong(AmountBalance.Data[i], "paymentNumber"),
                        StatusId = returnValueLong(AmountBalance.Data[i], "statusId.id")
                    };
                    valAmountBalanceData.Add(data);
                }
            }

         valAmountBalanceModification =new List<AmountBalanceModification>();
            if (AmountBalance.Data2 != null)
            {
                for (int i = 0; i < AmountBalance.Data2.Length; i++)
                {
                    // Modification rows keep only ids, version and type codes. Their amounts do
                    // not affect AmountDue.
                    AmountBalanceModification data = new AmountBalanceModification()
                    {
                        StatusModification = returnValueLong(AmountBalance.Data2[i], "statusModificationSelect"),
                        Id = returnValueLong(AmountBalance.Data2[i], "id"),
                        IssuerCompanyName = AmountBalance.Data2[i]["policyId.issuerId.companyName"] as string,
                        IssuerId = returnValueLong(AmountBalance.Data2[i], "policyId.issuerId.id"),
                        Version = returnValueLong(AmountBalance.Data2[i], "version"),
                        TypeModification = returnValueLong(AmountBalance.Data2[i], "typeModificationSelect"),
                        PolicyNumber = AmountBalance.Data2[i]["TypeModification"] as string
                    };
                    valAmountBalanceModification.Add(data);
                }
            }

          valAmountBalanceCredit = new List<AmountBalanceCredit>();
            if (AmountBalance.Data3 != null)
            {
                for (int i = 0; i < AmountBalance.Data3.Length; i++)
                {
                    // Credit rows are read like balance rows, except that IssuerId is taken as a
                    // long so the IssuerId == 5 test below can compare it.
                    AmountBalanceCredit data = new AmountBalanceCredit()
                    {
                        Amount = AmountBalance.Data3[i]["amount"] as string,
                        StatusDescription = AmountBalance.Data3[i]["statusId.description"] as string,
                        Version = returnValueLong(AmountBalance.Data3[i], "version"),
                        
                        AmountBalance = AmountBalance.Data3[i]["amountBalance"] as string,
                        BeginDate = AmountBalance.Data3[i]["beginDate"] as string,
                        BillModeId = returnValueLong(AmountBalance.Data3[i], "polPolicyId.currentPolicyId.billMode.id"),
                        AmountPaid = AmountBalance.Data3[i]["amountPaid"] as string,
                        BillStatusId = AmountBalance.Data3[i]["polPolicyId.currentPolicyId.billStatusId.code"] as string,
                        CompanyNamme = AmountBalance.Data3[i]["polPolicyId.issuerId.companyName"] as string,
                        IssuerId = returnValueLong(AmountBalance.Data3[i], "polPolicyId.issuerId.id"),
                        Id = returnValueLong(AmountBalance.Data3[i], "id"), CreditAmount = AmountBalance.Data3[i]["creditAmount"] as string,
                        paymentNumber = returnValueLong(AmountBalance.Data3[i], "paymentNumber"),
                        StatusId = returnValueLong(AmountBalance.Data3[i], "statusId.id")
                    };
                    valAmountBalanceCredit.Add(data);
                }
            }
            // str_bill_mode stays empty when the first balance is 0 or less, or when its
            // BillModeId is not 1 to 4. That gives text such as "$ 0.00 -  #2".
            if (AmountBalance.Data != null && AmountBalance.Data.Length != 0)
            {
                // The frequency name is looked up only when the first balance is present and
                // parses to more than zero. A zero balance keeps the empty name.
                if (valAmountBalanceData[0].AmountBalance != null)
                {
                    // double.Parse throws a FormatException for text that is not a number under
                    // en-US, so the first balance must be numeric or null.
                    if (double.Parse(valAmountBalanceData[0].AmountBalance, culture) > 0)
                    {
                        switch (valAmountBalanceData[0].BillModeId)
                        {
                            case 1:
                                str_bill_mode = _._("annual");
                                break;
                            case 2:
                                str_bill_mode = _._("semiannual");
                                break;
                            case 3:
                                str_bill_mode = _._("quarterly");
                                break;
                            case 4:
                                str_bill_mode = _._("monthly");
                                break;
                            default:
                                break;
                        }
                    }
                }
                // A null balance counts as "0", so a row without amountBalance still produces "$
                // 0.00".
                dato_bal = double.Parse(valAmountBalanceData[0].AmountBalance ?? "0",culture);

                // Example: balance 80.5, BillModeId 4, paymentNumber 3 gives "$ 80.50 - monthly
                // #3". AmountDue keeps the unrounded value.
                AmountDueView = "$ " + Math.Round(dato_bal, 2, MidpointRounding.AwayFromZero).ToString("N2") + " - " + str_bill_mode + " #" + valAmountBalanceData[0].paymentNumber.ToString();
                AmountDue = dato_bal.ToString();
                // StatusId comes from returnValueLong, so a missing or non-long status becomes
                // "0".
                StatusBalance = valAmountBalanceData[0].StatusId.ToString();
            }

            // buscar modificacion
            if (AmountBalance.Data2 != null && AmountBalance.Data2.Length != 0)
            {
                // Only the first modification row decides between the Gl and plain messages. The
                // rest of the list is kept but not checked here.
                if (valAmountBalanceModification[0].IssuerId == 5)
                {
                    IsVisibleModificationGl = true;
                    IsVisibleModification = false;
                }
                else
                {
                    IsVisibleModification = true;
                    IsVisibleModificationGl = false;
                }
                // Any modification row hides the amount, email and method inputs and disables
                // sending.
                IsVisibleAmountPay = false;
                IsVisibleEmail = false;
                IsVisibleMethodPayment = false;
                IsEnabledSend = false;
            }
            else
            {
                IsVisibleModificationGl = false;
                IsVisibleModification = false;
                IsVisibleAmountPay = true;
                IsVisibleEmail = true;
                IsVisibleMethodPayment = true;
                IsEnabledSend = true;
            }

            // buscar credito
            if (AmountBalance.Data3 != null && AmountBalance.Data3.Length != 0)
            {
                // This check runs after the modification check, so a credit row hides payment
                // entry even when the modification step showed it.
                if (valAmountBalanceCredit[0].IssuerId == 5)
                {
                    IsVisibleCreditGl = true;
                    IsVisibleCredit = false;
                }
                else
                {
                    IsVisibleCredit = true;
                    IsVisibleCreditGl = false;
                }
                // The same four flags as the modification branch, set false again. Modification
                // plus credit therefore still ends with entry hidden.
                IsVisibleAmountPay = false;
                IsVisibleEmail = false;
                IsVisibleMethodPayment = false;
                IsEnabledSend = false;
            }
            else
            {
                IsVisibleCreditGl = false;
                IsVisibleCredit = false;
                // With no credit, the entry is shown again only when Data2 is null. A non-null
                // Data2, even an empty one, keeps the state the modification check left.
                if (AmountBalance.Data2 == null)
                {
                    IsVisibleAmountPay = true;
                    IsVisibleEmail = true;
                    IsVisibleMethodPayment = true;
                    IsEnabledSend = true;
                }
            }
        }

        /// <summary>
        /// Returns 0 whenever the lookup or the cast throws. This covers a null value or one boxed
        /// as int or string, since only a boxed long unboxes to long.
        /// </summary>
        private long returnValueLong(RalsavoDictionary<string, object> balance, string variable)
        {
            // Stays 0 when the cast or the lookup fails, so callers cannot tell a missing field
            // from a real zero.
            long value = 0;
            try
            {
                // An unboxing cast: it succeeds only when the stored object is exactly a boxed
                // long.
                value = (long)balance[variable];
            }
            catch (Exception)
            {
            }
            return value;
        }

        /// <summary>
        /// Takes the picker's selected index. Index -1, meaning no selection, goes to default and
        /// changes nothing.
        /// </summary>
        public void method_payment(int selectedIndex)
        {
            // Index 0 selects card ("cc") and 1 electronic check ("ec"). Index 2 only shows the
            // select-payment button and keeps the previous PaymentMethod.
            switch (selectedIndex)
            {
                case 0:
                    // nueva tarjeta 
                    btnNewCardVisible = true;
                    btnAchVisible = false;
                    btnselectPaymentVisible = false;
                    // The flag setters do not notify, so each change is announced explicitly.
                    OnPropertyChanged("btnNewCardVisible");
                    OnPropertyChanged("btnAchVisible");
                    OnPropertyChanged("btnselectPaymentVisible");
                    // PaymentMethod is set after the notices and its setter raises none. The value
                    // is read when a command runs Pago.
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
                // Index 2 exists only if the bound list has a third entry. The constructor adds at
                // most two.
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
