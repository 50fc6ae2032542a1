/*
 * Backs a Xamarin.Forms renewal screen. The constructor reads the pre-renewal data and the policy
 * and documents from Session.Content, turns codes into localized display strings, sets visibility
 * flags and builds one view per policy member. Three async commands call WebService with the
 * session JWT: one loads renewal payment details and opens a payment page, one activates the
 * renewal, and one downloads the transfer acceptance PDF and hands it to a share intent. Each
 * command sets Page.IsBusy and hides the back button while it works, then restores both. The Email
 * and IsChecked setters call ButtonTransfer, which keeps EnableSendTransfer in step with them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ObteRio
{
    public class RenewalViewModel : BaseViewModel
    {
        /// <summary>
        /// Copied from Session once in the constructor; later changes to Session are not reflected,
        /// and no change notification is raised.
        /// </summary>
        public bool ImBeautiful { get; set; }
        /// <summary>
        /// Cast from Session.Content["policy"] in the constructor and may be null, in which case
        /// the display strings and member lists are never assigned.
        /// </summary>
        public Policy Policy { private set; get; }

        public ICommand PaymentDetailsLTDCommand { private set; get; }
        public ICommand PaymentDetailsPPCommand { private set; get; }
        public ICommand ApplicationTransferCommand { private set; get; }
        public ICommand DocumentTransferCommand { private set; get; }
        public ContentPage Page { private set; get; }
        /// <summary>
        /// The dato_ values are assigned only in the constructor and raise no change notification,
        /// so bindings see them as they stand when the page binds.
        /// </summary>
        public string dato_plan { private set; get; }
        public string dato_option { private set; get; }
        public string dato_payment_frequency { private set; get; }
        public string dato_current_premium { private set; get; }
        public string dato_status { private set; get; }
        public string dato_effective_date { private set; get; }
        public string dato_annual_renewal { private set; get; }
        public string dato_annualized_premium { private set; get; }
        public string dato_zone { private set; get; }
        public bool IsVisiblePayments { private set; get; }
        /// <summary>
        /// Filled together by MembersLayout, one model and one panel per member entry in the same
        /// order; both stay null when Policy is null.
        /// </summary>
        public List<PolicyMemberRenew> MembersList { get; private set; }
        public List<View> MembersStacks { get; private set; }
        /// <summary>
        /// Acceptance sentence shown beside the transfer checkbox, built once in the constructor.
        /// </summary>
        public string text_transfer_vgii { get; private set; }
        /// <summary>
        /// Start from the pre-renewal flags; after a successful activation VisibleRenewPuertoRico
        /// is set false and re-announced.
        /// </summary>
        public bool VisibleRenewPuertoRico { get; private set; }
        public bool VisibleRenewBtnLTD { get; private set; }
        public bool VisiblePaymentOnline { get; private set; }
        public bool VisibleMsjBahamas { get; private set; }

        /// <summary>
        /// Derived state: true only while IsChecked is true and Email is not equal to "",
        /// recomputed by ButtonTransfer.
        /// </summary>
        public bool EnableSendTransfer { get; private set; }
        /// <summary>
        /// Public backing field of Email; assigning it directly skips ButtonTransfer, so
        /// EnableSendTransfer would not follow.
        /// </summary>
        public String _email;
        /// <summary>
        /// When IsBahamas is true the constructor sets exactly one of these two flags; otherwise
        /// both stay false.
        /// </summary>
        public bool IsMsgBahamas_nogl { get; private set; }
        public bool IsMsgBahamas_gl { get; private set; }

        /// <summary>
        /// Taken from Session.Content["documents"] with "as", so it is null when that entry is
        /// missing or of another type.
        /// </summary>
        private Documents _documents;
        /// <summary>
        /// Holds the most recent GetInformationRenewal result; each PaymentDetails run replaces it.
        /// </summary>
        public PreRenewal PolicyRenew { private set; get; }
        
        /// <summary>
        /// "NO" until ActivateRenewProcess succeeds, then "SI"; PaymentDetails passes the current
        /// value to the payment page, and the property itself raises no notification.
        /// </summary>
        public string RenovacionActiva { private set; get; }
        public string Email
        {
            get { return _email; }
            // Every assignment, including the ones in the constructor, re-runs ButtonTransfer.
            set
            {
                _email = value;
                ButtonTransfer();
            }
        }

        /// <summary>
        /// Assigned only inside ActivateRenewProcess, so PaymentDetailsPPCommand passes null until
        /// an activation has run, and the value chosen there afterwards.
        /// </summary>
        public string issuerCode { private set; get; }
        bool Checked;
        public bool IsChecked
        {
            get { return Checked; }
            // Same pattern as Email: storing the value then re-evaluating the send button.
            set
            {
                Checked = value;
                ButtonTransfer();
            }
        }

        /// <summary>
        /// The steps run in order: flags from the pre-renewal data, Email, Policy, commands,
        /// display strings, member views, and Page last; the commands need Page, but they only run
        /// after construction.
        /// </summary>
        public RenewalViewModel(ContentPage Page, PreRenewal policyrenewal)
        {            
            ImBeautiful = Session.ImBeautiful;
            DocumentTransferCommand = new Command(async () => await DownloadTransferApplication());

            _documents = Session.Content["documents"] as Documents;
            VisibleRenewPuertoRico = policyrenewal.RenovacionesVGIIVisible;
            VisiblePaymentOnline = policyrenewal.PagoOnlineVisible;
            // The LTD button starts tied to online payment visibility; the Bahamas branch assigns
            // it the same value again.
            VisibleRenewBtnLTD = policyrenewal.PagoOnlineVisible;
            IsMsgBahamas_gl = false;
            IsMsgBahamas_nogl = false;
            VisibleMsjBahamas = false;
           
            if (policyrenewal.IsBahamas == true)
            {
              VisibleRenewBtnLTD = policyrenewal.PagoOnlineVisible;
              VisibleMsjBahamas = policyrenewal.IsBahamas;
              // Issuer code "212" or "741" selects the gl message; any other code, null included,
              // selects nogl.
              if(policyrenewal.IssuerCode == "212" || policyrenewal.IssuerCode == "741")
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
                    
            // Raises ButtonTransfer while Checked is still false, so EnableSendTransfer starts
            // false before the explicit assignment below.
            Email = "";
            EnableSendTransfer = false;
            RenovacionActiva = "NO";

            Policy = (Policy)Session.Content["policy"];

            // A missing policy or a null or empty ClientEmail leaves Email as "", so the send button
            // stays disabled until an e-mail is typed.
            if (!string.IsNullOrEmpty(Policy?.ClientEmail))
            {
                Email = Policy.ClientEmail;
            }
            else
            {
                Email = "";
            }
            
            // These lambdas read Policy and issuerCode when the command executes, not when it is
            // created, so a later activation changes what PaymentDetailsPPCommand sends.
            PaymentDetailsLTDCommand = new Command(async () => await PaymentDetails(Policy.Compania));
            PaymentDetailsPPCommand = new  Command(async () => await PaymentDetails(issuerCode)); 
            ApplicationTransferCommand = new Command(async () => await ActivateRenewProcess(Policy.Compania));
            

            if (Policy != null)
            {                
                dato_plan = policyrenewal.Plan;
                dato_option = policyrenewal.Option;
                dato_effective_date = policyrenewal.EffectiveDateFormated;
                dato_annual_renewal = policyrenewal.RenewalDateFormated;
                dato_current_premium = policyrenewal.PrimaCorrienteSinImpuestoRenovacionEVA;
                dato_annualized_premium = policyrenewal.PrimaAnualizadaSinImpuestoRenovacionEVA;
                dato_zone = policyrenewal.Country;

                // Concatenates localized fragments with the client name and today's date,
                // formatted as two-digit day, two-digit month and four-digit year.
                text_transfer_vgii = _._("i") + ", " + Policy.ClientName +" "+ _._("on_this") + ", " + DateTime.Now.Date.ToString("dd/MM/yyyy") + " " + _._("message_accept_transfer");
                IsVisiblePayments = false;

                // Each bill-mode code is tested separately; a code other than "12", "6", "3" or
                // "1" matches none and leaves dato_payment_frequency null.
                if (policyrenewal.BillMode == "12")
                {
                    dato_payment_frequency = _._("annual");
                }

                if (policyrenewal.BillMode == "6")
                {
                    dato_payment_frequency = _._("semiannual");
                }

                if (policyrenewal.BillMode == "3")
                {
                    dato_payment_frequency = _._("quarterly");
                }

                if (policyrenewal.BillMode == "1")
                {
                    dato_payment_frequency = _._("monthly");
                }

                // BillStatus values outside "1" to "3" match no case and leave dato_status null.
                switch (policyrenewal.BillStatus)
                {
                    case "1":
                        dato_status = _._("active");
                        break;

                    case "2":
                        dato_status = _._("approved");
                        break;

                    case "3":
                        dato_status = _._("renewal");
                        break;
                }                
            }

            // Needs Policy assigned first, because it reads Policy.Integrantes.
            MembersLayout();
            // Assigned last; the commands and download methods dereference Page when they run.
            this.Page = Page;
        }

        /// <summary>
        /// Loads renewal data for the given company code and opens PaymentDetailsViewRenew with it
        /// and the current RenovacionActiva.
        /// </summary>
        async Task PaymentDetails(String compania)
        {
            Page.IsBusy = true;
            NavigationPage.SetHasBackButton(Page, false);
            try
            {
                // The JWT is read from Session on each call with "as string", so a missing or
                // non-string entry is passed as null.
                PolicyRenew = await WebService.GetInformationRenewal(Session.Content["jwt"] as string, compania);

                // Busy state is cleared before navigating, so the indicator is off while the new
                // page is pushed.
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);

                await PageService.PushAsync(new PaymentDetailsViewRenew(PolicyRenew,RenovacionActiva));
            }
            catch (Exception e)
            {
                // Any exception lands here; its message is used as a localization key through _._
                // before display.
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
                await PageService.DisplayAlert(_._("error_ocurred"), _._(e.Message), _._("accept"));
            }
        }

        /// <summary>
        /// Chooses an issuer code from the company, posts the policy number, that code and Email to
        /// ActivarRenovacion, and on success marks the renewal active and updates the visible
        /// buttons.
        /// </summary>
        async Task ActivateRenewProcess(String compania)
        {

            // For example, company "847" gives issuerCode "263"; any other value, null included,
            // gives "741". The choice is kept for PaymentDetailsPPCommand.
            if (compania == "847")
            {
                issuerCode = "263";
            }
            else
            {
                issuerCode = "741";
            }

            Page.IsBusy = true;
            NavigationPage.SetHasBackButton(Page, false);

            // Form-style key/value pairs; Email is sent as currently bound, possibly "".
            List< KeyValuePair<String, String>> body = new List<KeyValuePair<string, string>>();
            body.Add(new KeyValuePair<string, string>("policy", Policy.PolicyNumber));
            body.Add(new KeyValuePair<string, string>("issuer_code", issuerCode));
            body.Add(new KeyValuePair<string, string>("email_renovacion", Email));

            // Only WebserviceException is handled here; its message is shown as is rather than
            // passed through _._.
            try
            {
                await WebService.ActivarRenovacion(Session.Content["jwt"] as string, body);

                VisibleRenewPuertoRico = false;

                if (VisiblePaymentOnline)
                {
                    VisiblePaymentOnline = true;
                }

                // The properties have plain private setters, so the view is told explicitly that
                // these two changed.
                OnPropertyChanged("VisibleRenewPuertoRico");
                OnPropertyChanged("VisiblePaymentOnline");

                // From now on PaymentDetails opens the payment page with "SI".
                RenovacionActiva = "SI";

                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
                await PageService.DisplayAlert(_._("success"), _._("success_message_operation"), _._("accept"));
            }
            catch (WebserviceException e)
            {
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
                await PageService.DisplayAlert(_._("error_ocurred"), e.Message, _._("accept"));
            }
        }

        async Task DownloadTransferApplication()
        {           
            // Always downloads the transfer acceptance document held in _documents.
            await DownloadTransferApplicationFile(_documents.AceptacionSolicitudTransferencia);
        }

        async Task DownloadTransferApplicationFile(Document document)
        {
            // Nothing happens unless the user accepts the slow-operation prompt; cancelling leaves
            // Page untouched.
            if (await PageService.DisplayAlert(_._("slow_operation_title"), _._("slow_operation_message"), _._("accept"), _._("cancel")))
            {
                Page.IsBusy = true;
                NavigationPage.SetHasBackButton(Page, false);

                try
                {
                    // Download the PDF.
                    var stream = await WebService.Document(document.Download, Session.Content["jwt"] as String);
                    // Attempt to display the document.
                    DependencyService.Get<IShareable>().OpenShareIntent(stream, document.Label+".pdf", "application/pdf");
                }
                catch (Exception e)
                {
                    // Unlike ActivateRenewProcess, the message is localized through _._ before
                    // display.
                    await PageService.DisplayAlert(_._("error_ocurred"), _._(e.Message), _._("accept"));
                }

                // Reached after both success and a caught error, so the busy state and back button
                // are always restored once the prompt was accepted.
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
            }
        }

        /// <summary>
        /// Recomputes EnableSendTransfer and always raises its change notification, even when the
        /// value is unchanged.
        /// </summary>
        public void ButtonTransfer()
        {

            // Only the literal "" counts as empty here; for example, Email "a@b" with IsChecked
            // false still disables sending.
            if (IsChecked && Email != "")
            {
                EnableSendTransfer = true;
                OnPropertyChanged("EnableSendTransfer");
            }
            else
            {
                EnableSendTransfer = false;
                OnPropertyChanged("EnableSendTransfer");
            }
        }

        /// <summary>
        /// Turns each entry of Policy.Integrantes into a PolicyMemberRenew and a matching
        /// StackLayout card with name, relation, effective date and end of coverage.
        /// </summary>
        private void MembersLayout()
        {
            if (Policy != null)
            {
                MembersList = new List<PolicyMemberRenew>();
                MembersStacks = new List<View>();

                // Each member entry is read by key with "as String", so a missing-type or
                // non-string value becomes null instead of throwing; a missing key depends on
                // RalsavoDictionary's indexer.
                foreach (RalsavoDictionary<string, object> memberEntry in Policy.Integrantes)
                {
                    // Each value is read with "as String", so a present but non-string value
                    // becomes null instead of throwing.
                    PolicyMemberRenew member = new PolicyMemberRenew { Apellidos = memberEntry["apellidos"] as String, Gender = memberEntry["gender"] as String, AgentNumber = memberEntry["agent_number"] as String, BirthDate = memberEntry["birth_date"] as String, BeginDate = memberEntry["begin_date"] as String, EndDate = memberEntry["end_date"] as String, BillStatus = memberEntry["bill_status"] as String, SegmentCode = memberEntry["segment_code"] as String, Nombres = memberEntry["nombres"] as String, Nacionalidad = memberEntry["nacionalidad"] as String, MaritalStatus = memberEntry["marital_status"] as String, PolicyNumber = memberEntry["policy_number"] as String, EffectiveDate = memberEntry["effective_date"] as String, ClientName = memberEntry["client_name"] as String, BirthDateFormated = memberEntry["birth_date_formated"] as String, EndDateFormated = memberEntry["end_date_formated"] as String };
                    MembersList.Add(member);

                    // Create the stack.
                    StackLayout panel = new StackLayout { Spacing = 0 };
                    // Cards have no spacing or padding of their own; spacing comes from the rows
                    // inside.
                    panel.Padding = new Thickness(0, 0, 0, 0);
                    panel.VerticalOptions = LayoutOptions.FillAndExpand;

                    //nombre
                    panel.Children.Add(new Label() { Text = member.ClientName, TextColor = Color.FromHex("#000000"), Style = (Style)Resource("PolicyViewTitle") });

                    //Relación
                    panel.Children.Add(new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Padding = new Thickness(8, 2, 8, 2),
                        Children =
                        {
                            new Grid
                            {
                                // Each row pairs a 150-wide label column with a 210-wide value
                                // column, giving aligned cards across members.
                                ColumnSpacing = 0,
                                RowSpacing = 0,
                                Padding = new Thickness(0, 0, 0, 0),
                                ColumnDefinitions =
                                {
                                    new ColumnDefinition() { Width = 150 }
                                },
                                Children =
                                {
                                    new Label() { Text = _._("policy_data_relation"), Style = (Style)Resource("PolicyViewTitle") }
                                }
                            },
                            new Grid
                            {
                                ColumnSpacing = 0,
                                RowSpacing = 0,
                                Padding = new Thickness(0, 0, 0, 0),
                                ColumnDefinitions =
                                {
                                    new ColumnDefinition() { Width = 210 }
                                },
                                Children =
                                {
                                    new Label() { Text = member.SegmentCode, Style = (Style)Resource("ViewText") }
                                }
                            }
                        }
                    });

                    //vigencia
                    panel.Children.Add(new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Padding = new Thickness(8, 2, 8, 2),
                        Children =
                        {
                            new Grid
                            {
                                // The effective date row shows EffectiveDate unformatted, while
                                // the end row below uses the formatted value.
                                ColumnSpacing = 0,
                                RowSpacing = 0,
                                Padding = new Thickness(0, 0, 0, 0),
                                ColumnDefinitions =
                                {
                                    new ColumnDefinition() { Width = 150 }
                                },
                                Children =
                                {
                                    new Label() { Text = _._("effective_date"), Style = (Style)Resource("PolicyViewTitle") }
                                }
                            },
                            new Grid
                            {
                                ColumnSpacing = 0,
                                RowSpacing = 0,
                                Padding = new Thickness(0, 0, 0, 0),
                                ColumnDefinitions =
                                {
                                    new ColumnDefinition() { Width = 210 }
                                },
                                Children =
                                {
                                    new Label() { Text = member.EffectiveDate, Style = (Style)Resource("ViewText") }
                                }
                            }
                        }
                    });

                    //Fin Cobertura
                    panel.Children.Add(new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Padding = new Thickness(8, 2, 8, 2),
                        Children =
                        {
                             new Grid
                             {
                                // The value column of this row shows " - " when EndDateFormated is
                                // exactly "00/00/0000"; any other value, null included, is shown
                                // as is.
                                ColumnSpacing = 0,
                                RowSpacing = 0,
                                Padding = new Thickness(0, 0, 0, 0),
                                ColumnDefinitions =
                                {
                                    new ColumnDefinition() { Width = 150 }
                                },
                                Children =
                                {
                                    new Label() { Text = _._("policy_data_end_coverage"), Style = (Style)Resource("PolicyViewTitle") }
                                }
                            },
                             new Grid
                            {
                                ColumnSpacing = 0,
                                RowSpacing = 0,
                                Padding = new Thickness(0, 0, 0, 0),
                                ColumnDefinitions =
                                {
                                    new ColumnDefinition() { Width = 210 }
                                },
                                Children =
                                {
                                    new Label() { Text = member.EndDateFormated != "00/00/0000" ? member.EndDateFormated : " - ", Style = (Style)Resource("ViewText") }
                                }
                            }
                        }
                    });


                    // Added in the same order as MembersList, so the two lists share indexes.
                    MembersStacks.Add(panel);
                }
            }
        }
    }
}
