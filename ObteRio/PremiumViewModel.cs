/*
 * Builds the display values for a policy's premium screen and the commands that open related
 * detail pages. The constructor reads the policy passed in, plus the "policy" and "pre_renewals"
 * entries kept in Session.Content. From the company code, group type, country and plan it decides
 * which payment and message sections show, and it turns the premium text fields into dollar
 * strings for the bill mode. Each of the three commands calls a web service with the session's
 * "jwt" token and pushes a page built from the result, or shows an alert on a caught error. While
 * a request runs, the page is marked busy and its back button hidden.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ObteRio
{
    /// <summary>
    /// Every display value is computed once in the constructor. Later changes to the policy or the
    /// session are not reflected until a new instance is built.
    /// </summary>
    public class PremiumViewModel : BaseViewModel
    {
        /// <summary>
        /// Copied from the session once at construction.
        /// </summary>
        public Boolean ImBeautiful { get; set; }
        public Policy Policy { get; private set; }
        public ICommand PaymentDetailsCommand { get; private set; }
        public ICommand PaymentHistoryViewCommand { get; private set; }
        public ICommand CurrentPremiumDetailCommand { get; private set; }
        bool can_pay;
        public ContentPage Page { get; private set; }
        public string Premium { get; private set; }
        public string dato_plan { get; private set; }
        public string dato_option { get; private set; }
        public string dato_coverage { get; private set; }
        public string dato_payment_frequency { get; private set; }
        public string dato_current_premium { get; private set; }
        public string dato_status { get; private set; }
        public string dato_effective_date { get; private set; }
        public string dato_annual_renewal { get; private set; }
        public string dato_annualized_premium { get; private set; }
        public Boolean IsVisiblePayments { get; private set; }
        public bool IsVisiblePaymentHistory { get; private set; }
        public bool IsMsgBahamas { get; private set; }
        public bool IsMsgBahamas_nogl { get; private set; }
        public bool IsMsgBahamas_gl { get; private set; }
        public bool IsMsgRenovacion { get; private set; }
        public bool IsBahamas { get; private set; }
        public string IssueDate { get; private set; }
        public string HistoryDate { get; private set; }

        /// <summary>
        /// Amount for one billing period, taken from the field that matches BillMode. The policy
        /// fee may be added later in the constructor.
        /// </summary>
        private double current_premium;
        public PreRenewal PolicyRenew { get; private set; }

        public PremiumViewModel(ContentPage Page, Policy policyinformation)
        {

            // Every flag starts false. Each block below can only switch on the case it checks.
            ImBeautiful = this.Session.ImBeautiful;
            IsMsgBahamas = false;
            IsMsgBahamas_nogl = false;
            IsMsgBahamas_gl = false;
            IsBahamas = false;
            IsVisiblePaymentHistory = false;


            // Both dates are kept as raw strings. GoToPaymentHistoryView sends them to the service
            // unchanged.
            IssueDate = policyinformation.IssuteDate;
            HistoryDate = policyinformation.HistoryDate;

            // Each command wraps an async method in an async lambda, so the command returns at
            // once without waiting for the request. Each method catches its own errors.
            PaymentDetailsCommand = new Command(async () =>
            {
                await PaymentDetails();
            });

            PaymentHistoryViewCommand = new Command(async () =>
            {
                await GoToPaymentHistoryView();
            });

            CurrentPremiumDetailCommand = new Command(async () =>
            {
                await GoToCurrentPremiumDetailView();
            });

            double TemYearPremium;
            // Premium fields are parsed with the en-US culture, so "." is read as the decimal
            // point whatever the device culture is.
            CultureInfo us = new CultureInfo("en-US");

            can_pay = false;

            // The premium title below is chosen from this session policy. All other values come
            // from the policyinformation parameter.
            Policy = (Policy)Session.Content["policy"];

            PolicyRenew = (PreRenewal)Session.Content["pre_renovaciones"];

            if (Policy.Compania != "911")
            {
                Premium = _._("dashboard_my_premium");
            }
            else
            {
                Premium = _._("dashboard_my_premium_vl");
            }


            // First visibility rule: for the listed company codes, history shows only when
            // TipoGrupo is the empty string. Any other company hides it.
            if (policyinformation.Compania == "847" ||
                policyinformation.Compania == "263" ||
                policyinformation.Compania == "212" ||
                policyinformation.Compania == "741" ||
                policyinformation.Compania == "124" ||
                policyinformation.Compania == "911" ||
                policyinformation.Compania == "630"
                )
            {
                if (policyinformation.TipoGrupo == "")
                {
                    IsVisiblePaymentHistory = true;
                }
                else
                {
                    IsVisiblePaymentHistory = false;
                }
            }
            else
            {
                IsVisiblePaymentHistory = false;
            }

            // Without renewal data in the session, the renewal message stays hidden.
            if (PolicyRenew != null)
            {
                IsMsgRenovacion = PolicyRenew.MsgNotifyRenewalPay;
            }
            else
            {
                IsMsgRenovacion = false;
            }


            // Second rule, applied after the first. It can only turn history on, for any group
            // type other than "CG" and any company other than the three listed. For example,
            // company "847" with TipoGrupo "X" is hidden by the first rule but shown by this one.
            if (policyinformation.TipoGrupo != "CG" &&
                policyinformation.Compania != "911" &&
                policyinformation.Compania != "715" &&
                policyinformation.Compania != "780")
            {
                IsVisiblePaymentHistory = true;
            }

            // The plan check uses a case-sensitive Contains. A Bahamas plan named "Travel" in
            // mixed case would still set IsBahamas.
            if (policyinformation.PaisPoliza == "BAHAMAS")
            {
                if (!policyinformation.Plan.Contains("PILOT") &&
                    !policyinformation.Plan.Contains("AVIATION") &&
                    !policyinformation.Plan.Contains("TRAVEL")
                  )
                    IsBahamas = true;
            }




            // IsVisiblePayments is reset here and only turned on by the eligibility check below.
            // Bahamas policies and companies outside that list never see payments.
            if (Policy != null)
            {
                dato_plan = policyinformation.Plan;
                dato_option = policyinformation.Option;
                dato_effective_date = policyinformation.EffectiveDateFormated;
                dato_annual_renewal = policyinformation.RenewalDateFormated;
                IsVisiblePayments = false;


                if (policyinformation.Coverage == "FAMILIAR")
                {
                    dato_coverage = _._("family");
                }
                else if (policyinformation.Coverage == "INDIVIDUAL")
                {
                    dato_coverage = _._("member");
                }
                else if (policyinformation.Coverage == "DOS MIEMBROS")
                {
                    dato_coverage = _._("member_two");
                }

                // Convert.ToDateTime parses with the current culture. It returns DateTime.MinValue
                // for a null string and throws FormatException for text it cannot read.
                DateTime dt_hd = Convert.ToDateTime(policyinformation.PaidToDate); //Historied date
                DateTime dt_pd = Convert.ToDateTime(policyinformation.IssuteDate); //Policy date
                DateTime dt_rd = Convert.ToDateTime(policyinformation.RenewalDate); //Date renwal
                DateTime dt_ef = Convert.ToDateTime(policyinformation.EffectiveDate); //Date effective

                // Codes "212" and "741" get the gl message. Every other Bahamas policy gets the
                // nogl message, so exactly one of the two is shown.
                if (IsBahamas)
                {
                    IsMsgBahamas = true;
                    if (policyinformation.Compania == "212" ||
                        policyinformation.Compania == "741"
                        )
                    {
                        IsMsgBahamas_gl = true;
                        IsMsgBahamas_nogl = false;
                    }
                    else
                    {
                        IsMsgBahamas_gl = false;
                        IsMsgBahamas_nogl = true;
                    }

                }

                // This company list differs from the history list above: it adds "356" and "562"
                // and leaves out "911".
                if (policyinformation.Compania == "847" ||
                    policyinformation.Compania == "263" ||
                    policyinformation.Compania == "630" ||
                    policyinformation.Compania == "212" ||
                    policyinformation.Compania == "741" ||
                    policyinformation.Compania == "124" ||
                    policyinformation.Compania == "356" ||
                     policyinformation.Compania == "562"
                    )
                {
                    if (IsBahamas == false)
                    {
                        bool v_issue = false;
                        bool v_renewal = false;

                        // CanPay is compared as the exact text "True". "true" or "TRUE" counts as
                        // not payable.
                        if (policyinformation.CanPay == "True")
                        {

                            // Payment needs the paid-to date on or after the issue date.
                            if (dt_pd <= dt_hd)
                            {
                                v_issue = true;
                            }
                            else
                            {
                                v_issue = false;
                            }

                            // Payment also needs the renewal date after the paid-to date. Paid-to
                            // equal to renewal fails.
                            if (dt_rd > dt_hd)
                            {
                                v_renewal = true;
                            }
                            else
                            {
                                v_renewal = false;
                            }


                            // Calendar-month difference that ignores the day. A paid-to month 3 in
                            // the year after an issue month 5 gives 3 - 5 + 12 = 10, which passes
                            // the 12-month limit. Thirteen months would hide payments.
                            int mont_diff = dt_hd.Month - dt_pd.Month + 12 * (dt_hd.Year - dt_pd.Year);
                            if (v_issue && mont_diff <= 12 && v_renewal != false)
                            {
                                IsVisiblePayments = true;
                            }
                            else
                            {
                                IsVisiblePayments = false;
                            }
                        }
                        else
                        {
                            IsVisiblePayments = false;
                        }
                    }

                }



                // A value starting with "." becomes "0" + value, for example ".5" becomes "0.5".
                // The normalized text is written back to the policyinformation property, so the
                // object passed in is changed.
                if (policyinformation.DiscountPercent.StartsWith("."))
                {
                    policyinformation.DiscountPercent = "0" + policyinformation.DiscountPercent;
                }

                if (policyinformation.DiscountAnnual.StartsWith("."))
                {
                    policyinformation.DiscountAnnual = "0" + policyinformation.DiscountAnnual;
                }

                if (policyinformation.DiscountSemiAnnual.StartsWith("."))
                {
                    policyinformation.DiscountSemiAnnual = "0" + policyinformation.DiscountSemiAnnual;
                }

                if (policyinformation.DiscountQuarterly.StartsWith("."))
                {
                    policyinformation.DiscountQuarterly = "0" + policyinformation.DiscountQuarterly;
                }

                if (policyinformation.DiscountMonthly.StartsWith("."))
                {
                    policyinformation.DiscountMonthly = "0" + policyinformation.DiscountMonthly;
                }


                // Each bill-mode block follows one pattern. A positive DiscountPercent or a
                // positive mode discount selects the mode's discount field as the period amount;
                // otherwise the plain mode field is used. Double.Parse throws on null or
                // non-numeric text, which aborts the constructor.
                if (policyinformation.BillMode == 12)
                {
                    //payment frequency is annual

                    dato_payment_frequency = _._("annual");

                    if ((Double.Parse(policyinformation.DiscountPercent, us) > 0) ||
                         (Double.Parse(policyinformation.DiscountAnnual, us) > 0))
                    {
                        current_premium = Double.Parse(policyinformation.DiscountAnnual, us);
                        // AwayFromZero rounds a midpoint upward in size, so 10.125 becomes 10.13.
                        // "N2" then adds group separators and two decimals in the current culture.
                        dato_current_premium = "$ " + Math.Round(current_premium, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    }
                    else
                    {
                        current_premium = Double.Parse(policyinformation.Anuual, us);
                        dato_current_premium = "$ " + Math.Round(current_premium, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    }

                    // A positive PrimaAnualizadaActual is shown as is. Otherwise the annualized
                    // figure is the period amount times the periods per year; for annual that
                    // factor is 1.
                    if (Double.Parse(policyinformation.PrimaAnualizadaActual, us) > 0)
                    {
                        TemYearPremium = Double.Parse(policyinformation.PrimaAnualizadaActual, us);
                        dato_annualized_premium = "$ " + Math.Round(TemYearPremium, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    }
                    else
                        dato_annualized_premium = "$ " + Math.Round(current_premium, 2, MidpointRounding.AwayFromZero).ToString("N2");
                }

                if (policyinformation.BillMode == 6)
                {
                    //payment frequency is semiannual
                    dato_payment_frequency = _._("semiannual");

                    if ((Double.Parse(policyinformation.DiscountPercent, us) > 0) ||
                         (Double.Parse(policyinformation.DiscountSemiAnnual, us) > 0))
                    {
                        current_premium = Double.Parse(policyinformation.DiscountSemiAnnual, us);
                        dato_current_premium = "$ " + Math.Round(current_premium, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    }
                    else
                    {
                        current_premium = Double.Parse(policyinformation.Semiannual, us);
                        dato_current_premium = "$ " + Math.Round(current_premium, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    }

                    if (Double.Parse(policyinformation.PrimaAnualizadaActual, us) > 0)
                    {
                        TemYearPremium = Double.Parse(policyinformation.PrimaAnualizadaActual, us);
                        dato_annualized_premium = "$ " + Math.Round(TemYearPremium, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    }
                    else
                        dato_annualized_premium = "$ " + Math.Round(current_premium * 2, 2, MidpointRounding.AwayFromZero).ToString("N2");

                }


                if (policyinformation.BillMode == 3)
                {
                    //payment frequency is quarterly
                    dato_payment_frequency = _._("quarterly");

                    if ((Double.Parse(policyinformation.DiscountPercent, us) > 0) ||
                         (Double.Parse(policyinformation.DiscountQuarterly, us) > 0))
                    {
                        current_premium = Double.Parse(policyinformation.DiscountQuarterly, us);
                        dato_current_premium = "$ " + Math.Round(current_premium, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    }
                    else
                    {
                        current_premium = Double.Parse(policyinformation.Quaterly, us);
                        dato_current_premium = "$ " + Math.Round(current_premium, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    }

                    if (Double.Parse(policyinformation.PrimaAnualizadaActual, us) > 0)
                    {
                        TemYearPremium = Double.Parse(policyinformation.PrimaAnualizadaActual, us);
                        dato_annualized_premium = "$ " + Math.Round(TemYearPremium, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    }
                    else
                        dato_annualized_premium = "$ " + Math.Round(current_premium * 4, 2, MidpointRounding.AwayFromZero).ToString("N2");

                }

                // A BillMode outside 12, 6, 3 and 1 matches no block. The frequency and premium
                // strings stay null and current_premium stays 0.
                if (policyinformation.BillMode == 1)
                {
                    //payment frequency is monthly
                    dato_payment_frequency = _._("monthly");

                    if ((Double.Parse(policyinformation.DiscountPercent, us) > 0) ||
                         (Double.Parse(policyinformation.DiscountMonthly, us) > 0))
                    {
                        current_premium = Double.Parse(policyinformation.DiscountMonthly, us);
                        dato_current_premium = "$ " + Math.Round(current_premium, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    }
                    else
                    {
                        current_premium = Double.Parse(policyinformation.Monthly, us);
                        dato_current_premium = "$ " + Math.Round(current_premium, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    }

                    if (Double.Parse(policyinformation.PrimaAnualizadaActual, us) > 0)
                    {
                        TemYearPremium = Double.Parse(policyinformation.PrimaAnualizadaActual, us);
                        dato_annualized_premium = "$ " + Math.Round(TemYearPremium, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    }
                    else
                        dato_annualized_premium = "$ " + Math.Round(current_premium * 12, 2, MidpointRounding.AwayFromZero).ToString("N2");
                }

            
                // Only the months are compared, not the years. When the effective month equals the
                // paid-to month, PolicyFee is added to the period amount. The annualized value was
                // already computed above, so it never includes the fee. For example, 100 plus a
                // fee of 25 shows "$ 125.00".
                int d_issue = dt_ef.Month;
                int d_hist = dt_hd.Month;
                if (d_issue == d_hist)
                {
                    current_premium = current_premium + Double.Parse(policyinformation.PolicyFee, us);
                    dato_current_premium = "$ " + Math.Round(current_premium, 2, MidpointRounding.AwayFromZero).ToString("N2");
                }



                // Codes 1, 7, 10 and 11 all show the "active" text. Any code not listed leaves
                // dato_status null.
                switch (policyinformation.BillStatus)
                {
                    case 1:
                        dato_status = _._("active");
                        break;
                    case 2:
                        dato_status = _._("approved");
                        break;

                    case 3:
                        dato_status = _._("renewal");
                        break;

                    case 7:
                        dato_status = _._("active");
                        break;

                    case 10:
                        dato_status = _._("active");
                        break;

                    case 11:
                        dato_status = _._("active");
                        break;

                    default:
                        break;
                }

            }

            // Page is set last, and every command handler uses it to mark busy and toggle the back
            // button.
            this.Page = Page;
        }

        /// <summary>
        /// The busy flag and back button are restored before the push on success, and in the catch
        /// on any exception.
        /// </summary>
        private async Task PaymentDetails()
        {
            Page.IsBusy = true;

            NavigationPage.SetHasBackButton(Page, false);

            try
            {
                // The "as String" cast yields null if the session token is missing or not a
                // string, and that null is what the service receives.
                var amountBalance = await WebService.AmountBalanceEVA(Session.Content["jwt"] as String);

                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);

                await PageService.PushAsync(new PaymentDetailsView(amountBalance));
            }
            catch (Exception ex)
            {
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);

                // The exception message is passed through _._ like the title and button keys.
                await PageService.DisplayAlert(_._("error_ocurred"), _._(ex.Message), _._("accept"));
            }
        }

        /// <summary>
        /// Unlike the other two handlers, this one restores the busy flag and back button only
        /// after the push completes. It catches only WebserviceException, so any other exception
        /// leaves the page busy with its back button hidden.
        /// </summary>
        private async Task GoToPaymentHistoryView()
        {
            Page.IsBusy = true;

            NavigationPage.SetHasBackButton(Page, false);
            // The issue and history dates are sent as named string parameters, in the same text
            // form they arrived in the policy.
            var parameters = new List<KeyValuePair<String, String>>();
            parameters.Add(new KeyValuePair<string, string>("issue_date", IssueDate));
            parameters.Add(new KeyValuePair<string, string>("history_date", HistoryDate));
            try
            {
                var list_periodos_pagos = await WebService.GetListPeriodPayments(Session.Content["jwt"] as String, parameters);

                await PageService.PushAsync(new PaymentHistoryView(list_periodos_pagos));
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
            }
            catch (WebserviceException ex)
            {
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);

                // The message is shown as is, without the _._ call the other handlers apply.
                await PageService.DisplayAlert(_._("error_ocurred"), ex.Message, _._("accept"));
            }
        }

        /// <summary>
        /// Same sequence as PaymentDetails, but with the current-premium detail service and page.
        /// </summary>
        private async Task GoToCurrentPremiumDetailView()
        {
            Page.IsBusy = true;

            NavigationPage.SetHasBackButton(Page, false);

            try
            {
                var listpremiumdetail = await WebService.GetDetailPremiumCurrent(Session.Content["jwt"] as String);
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);

                await PageService.PushAsync(new CurrentPremiumDetailView(listpremiumdetail));
            }
            catch (Exception ex)
            {
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);

                await PageService.DisplayAlert(_._("error_ocurred"), _._(ex.Message), _._("accept"));
            }
        }
    }
}
