/*
 * Collects a bank transfer's details from the page bindings and posts them as key-value pairs to
 * the web service for the policy stored in the session. The constructor reads that policy and
 * builds the two translated account-type labels. SelectFile checks a picked file and stores it in
 * File1. SaveBtn builds the pairs, locks the page while the request runs, and then either confirms
 * and closes the page or shows the service's error message.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ObteRio
{
    /// <summary>
    /// View model for the ACH screen; saving sends type "ACH" with the bank, route, account,
    /// account type, reference and the attached document under the service's "ach_" keys.
    /// </summary>
    public class BankAchViewModel : BaseViewModel
    {
        public bool ImBeautiful { get; set; }
        public Policy Policy { get; private set; }
        public ICommand SaveCommand { get; private set; }
        public ICommand SelectFile1Command { get; private set; }
        public string BankInformation { get; set; }
        public string BankName { get; set; }
        public string RouteNumber { get; set; }
        public string AccountNumber { get; set; }
        public string AccountName { get; set; }
        public string Reference { get; set; }
        public string Type { get; set; }
        public RalsavoFile File1 { get; private set; } = new RalsavoFile();
        public ContentPage Page { get; private set; }

        public List<string> AccountTypeItems { get; set; }
        public string SelectedAccuntType { get; set; }
        public string SelectOption => _._("select_option");

        public BankAchViewModel(ContentPage page)
        {
            ImBeautiful = Session.ImBeautiful;
            Page = page;
            SaveCommand = new Command(async () => await SaveBtn());
            SelectFile1Command = new Command(async () => await SelectFile());
            Policy = (Policy)Session.Content["policy"];
            Type = "ACH";
            SelectedAccuntType = "";
            // SaveBtn maps these translated labels back to the values the service expects.
            AccountTypeItems = new List<string> { _._("check"), _._("savings") };
        }

        /// <summary>
        /// The one-argument constructor runs first; this one only adds BankInformation, which
        /// SaveBtn does not send.
        /// </summary>
        public BankAchViewModel(ContentPage page, string bankInformation) : this(page)
        {
            BankInformation = bankInformation;
        }

        /// <summary>
        /// A cancelled pick leaves the slot as it was; a file over 3 MB is refused with an alert.
        /// </summary>
        private async Task SelectFile()
        {
            var picked = await RalsavoFile.Pick();
            if (picked == null)
            {
                return;
            }
            // The limit is 3 * 1024 * 1024 = 3,145,728 bytes. A file of exactly that size is
            // accepted; one byte more is refused and File1 keeps its previous file.
            if (picked.DataArray.Length > 3 * 1024 * 1024)
            {
                await PageService.DisplayAlert(_._("error_ocurred"), _._("error_size_file"), _._("accept"));
                return;
            }
            // The notification is raised by hand because File1's auto-property setter does not
            // raise one.
            File1 = picked;
            OnPropertyChanged(nameof(File1));
        }

        private async Task SaveBtn()
        {
            // The busy flag and the hidden back button keep the user on the page during the
            // request. Both are restored on success and on a WebserviceException.
            Page.IsBusy = true;
            NavigationPage.SetHasBackButton(Page, false);
            var keys = new List<KeyValuePair<string, string>>();
            keys.Add(new KeyValuePair<string, string>("tipo_pago", Type));
            keys.Add(new KeyValuePair<string, string>("referencia", Reference));
            keys.Add(new KeyValuePair<string, string>("ach_banco", BankName));
            keys.Add(new KeyValuePair<string, string>("ach_ruta", RouteNumber));
            keys.Add(new KeyValuePair<string, string>("ach_cuenta", AccountNumber));
            keys.Add(new KeyValuePair<string, string>("ach_nombre_cuenta", AccountName));
            // If the selection matches neither translated label, as with the initial empty
            // selection, no "ach_tipo_cuenta" pair is sent at all.
            if (SelectedAccuntType == _._("check"))
            {
                keys.Add(new KeyValuePair<string, string>("ach_tipo_cuenta", "checking"));
            }
            else if (SelectedAccuntType == _._("savings"))
            {
                keys.Add(new KeyValuePair<string, string>("ach_tipo_cuenta", "savings"));
            }
            // DataArray stays null until a file is picked, so without one neither attachment pair
            // is sent. The bytes go as Base64, so a 3,145,728-byte file becomes 4,194,304
            // characters.
            if (File1.DataArray != null)
            {
                keys.Add(new KeyValuePair<string, string>("ach_adjunto", Convert.ToBase64String(File1.DataArray)));
                keys.Add(new KeyValuePair<string, string>("ach_adjunto_name", File1.FileName));
            }
            try
            {
                // The request is authorized with the session's "jwt" value. On success the page is
                // unlocked before the alert, and it is closed only after the awaited alert
                // returns.
                await WebService.SetBankInformation(Session.Content["jwt"] as string, keys);
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
                await PageService.DisplayAlert(_._("success"), _._("success_message"), _._("accept"));
                await PageService.PopAsync();
            }
            catch (WebserviceException ex)
            {
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
                // The service's own message is shown, and the page stays open with the entered
                // values so the user can send again.
                await PageService.DisplayAlert(_._("error_ocurred"), ex.Message, _._("accept"));
            }
        }
    }
}
