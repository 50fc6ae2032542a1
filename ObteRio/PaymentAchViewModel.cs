/*
 * Collects a bank account's details and an optional supporting file, then sends them with the
 * payment's own fields to WebService.Payment. SaveBtn first checks the confirmation entries and
 * then locks the page. It builds the parameter list from Pay.Fields(), the account entries, the
 * translated choices mapped back to fixed codes, and the file as Base64. It then calls the service
 * with the session's jwt. Both success and a WebserviceException unlock the page before their
 * alert, and success also pops the form.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ObteRio
{
    /// <summary>
    /// View model for the electronic-check (ACH) form: saving sends the payment with the bank
    /// account's details and the supporting document to the billing service.
    /// </summary>
    public class PaymentAchViewModel : BaseViewModel
    {
        public bool ImBeautiful { get; set; }
        public PolicyPay Pay { get; private set; }
        public ICommand SaveCommand { get; private set; }
        public ICommand SelectFileAchCommand { get; private set; }
        public string Type { get; set; }
        public string BankName { get; set; }
        public string RouteNumber { get; set; }
        public string RouteNumberConfirmation { get; set; }
        public string AccountNumber { get; set; }
        public string AccountNumberConfirmation { get; set; }
        public string AccountName { get; set; }
        public List<string> AccountHolderItems { get; set; }
        public string SelectedAccuntHolder { get; set; }
        public List<string> AccountTypeItems { get; set; }
        public string SelectedAccuntType { get; set; }
        public string SelectOption { get; private set; }
        public RalsavoFile File1 { get; private set; }
        public ContentPage Page { get; private set; }

        public PaymentAchViewModel(ContentPage page, PolicyPay pay)
        {
            ImBeautiful = Session.ImBeautiful;
            Page = page;
            Pay = pay;
            Type = "ACH";
            SelectOption = _._("select_option");
            File1 = new RalsavoFile();
            SelectedAccuntHolder = "";
            // The pickers show translated text, and SaveBtn compares against these same
            // translations to recover the codes, so both places must use the same keys.
            AccountHolderItems = new List<string> { _._("personal"), _._("business") };
            // An empty selection matches neither translated choice in SaveBtn, so no holder type
            // or account type is sent until the member picks one.
            SelectedAccuntType = "";
            AccountTypeItems = new List<string> { _._("check"), _._("savings") };
            SelectFileAchCommand = new Command(async () => await SelectFile());
            SaveCommand = new Command(async () => await SaveBtn());
        }

        /// <summary>
        /// A cancelled pick leaves File1 unchanged.
        /// </summary>
        private async Task SelectFile()
        {
            File1 = await RalsavoFile.Pick() ?? File1;
            // File1's setter raises no change notification, so the view is told here after each
            // pick.
            OnPropertyChanged(nameof(File1));
        }

        /// <summary>
        /// The confirmation checks are exact ordinal string comparisons, so a stray space fails
        /// them while two untouched (null) entries pass.
        /// </summary>
        private async Task SaveBtn()
        {
            // The confirmation entries must repeat the routing and account numbers.
            if (RouteNumber != RouteNumberConfirmation)
            {
                await PageService.DisplayAlert(_._("error_ocurred"), _._("msjconfirmrutaerror"), _._("accept"));
                return;
            }
            if (AccountNumber != AccountNumberConfirmation)
            {
                await PageService.DisplayAlert(_._("error_ocurred"), _._("msjconfirmaccounterror"), _._("accept"));
                return;
            }
            // Marking the page busy and hiding the back button keep the member on the form while
            // the request runs, and both branches below turn them back.
            Page.IsBusy = true;
            NavigationPage.SetHasBackButton(Page, false);
            // Pay.Fields() supplies the payment's base fields, and the account details are
            // appended after them.
            List<KeyValuePair<string, string>> parameters = Pay.Fields();
            parameters.Add(new KeyValuePair<string, string>("bank_name", BankName));
            parameters.Add(new KeyValuePair<string, string>("route_number", RouteNumber));
            parameters.Add(new KeyValuePair<string, string>("account_number", AccountNumber));
            parameters.Add(new KeyValuePair<string, string>("account_name", AccountName));
            // The translated choices become the fixed values the service expects.
            if (SelectedAccuntHolder == _._("personal"))
            {
                parameters.Add(new KeyValuePair<string, string>("account_holder_type", "personal"));
            }
            else if (SelectedAccuntHolder == _._("business"))
            {
                parameters.Add(new KeyValuePair<string, string>("account_holder_type", "business"));
            }
            if (SelectedAccuntType == _._("check"))
            {
                // The translated check label maps to the code checking, not check, while savings
                // keeps its own name.
                parameters.Add(new KeyValuePair<string, string>("account_type", "checking"));
            }
            else if (SelectedAccuntType == _._("savings"))
            {
                parameters.Add(new KeyValuePair<string, string>("account_type", "savings"));
            }
            // Without a file name, both file fields are left out of the request.
            if (!string.IsNullOrEmpty(File1.FileName))
            {
                // The picked file's bytes travel as one Base64 string among the text fields, with
                // its name sent alongside.
                parameters.Add(new KeyValuePair<string, string>("file_1", Convert.ToBase64String(File1.DataArray)));
                parameters.Add(new KeyValuePair<string, string>("file_1_name", File1.FileName));
            }
            try
            {
                // The token is read from the session at save time, not when the form opened.
                await WebService.Payment(Session.Content["jwt"] as string, parameters);
                Page.IsBusy = false;
                // The page is unlocked before the alert so that the member can dismiss it.
                NavigationPage.SetHasBackButton(Page, true);
                await PageService.DisplayAlert(_._("success"), _._("success_message_pay"), _._("accept"));
                // Runs after the member closes the success alert and returns to the page that
                // pushed this form.
                await PageService.PopAsync();
            }
            catch (WebserviceException ex)
            {
                // A declined payment shows the billing service's own message.
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
                await PageService.DisplayAlert(_._("error_ocurred"), ex.Message, _._("accept"));
            }
        }
    }
}
