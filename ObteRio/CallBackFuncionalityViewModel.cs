/*
 * Gathers a call-back request for the session's policy and posts it to the web service as
 * key-value pairs. The constructor copies the policy's number, holder, agent, agency and members.
 * It also picks the travel or the regular country list from the session by company code, sorts
 * that list by name and fills the translated reason list. SelectFile keeps the last picked file.
 * Send turns the current bindings into the request and locks the page until the call returns.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ObteRio
{
    /// <summary>
    /// Screen model for asking the insurer to call the member back, on the policy stored in the
    /// session; built like MedicalNotificationViewModel.
    /// </summary>
    public class CallBackFuncionalityViewModel : BaseViewModel
    {
        public bool ImBeautiful { get; set; }
        public ContentPage Page { get; private set; }
        public Country[] Countries { get; set; }
        public Policy Policy { get; private set; }
        public PolicyMember MemberSelected { get; set; }
        public Country CountrySelected { get; set; }
        /// <summary>
        /// Starts empty and is replaced in the constructor by the policy's member list.
        /// </summary>
        public List<PolicyMember> Members { get; private set; } = new List<PolicyMember>();
        public string PolicyNumber { get; private set; }
        public string HolderName { get; private set; }
        public string AgentName { get; private set; }
        public string AgencyName { get; private set; }
        /// <summary>
        /// Starts as an empty RalsavoFile, so Send can read FileName without a null check.
        /// </summary>
        public RalsavoFile File { get; private set; } = new RalsavoFile();
        public List<string> CallBackReason { get; private set; }
        public string SelectedCallBackReason { get; set; }
        public string SelectOption { get; private set; }
        /// <summary>
        /// A text field left untouched is sent as an empty string; the member and country pickers
        /// are sent as null when nothing is chosen.
        /// </summary>
        public string Description { get; set; } = "";
        public string DateOfCall { get; set; } = "";
        public string ContactInformation { get; set; } = "";

        public ICommand SendCommand { get; private set; }
        public ICommand SelectFileCommand { get; private set; }

        public CallBackFuncionalityViewModel(ContentPage page)
        {
            ImBeautiful = Session.ImBeautiful;

            this.Page = page;

            this.SelectFileCommand = new Command(async () => await SelectFile());
            this.SendCommand = new Command(async () => await this.Send());

            // The session must hold a Policy here. Otherwise "as" yields null and the next line
            // throws.
            this.Policy = Session.Content["policy"] as Policy;

            this.PolicyNumber = this.Policy.PolicyNumber;
            this.HolderName = this.Policy.ClientName;
            this.AgentName = this.Policy.AgentName;
            this.AgencyName = this.Policy.AgencyName;
            this.Members = this.Policy.Members();

            // Company code "715" selects the "countries_travel" entry and any other code the
            // "countries" entry. The chosen array must not be null, since the List constructor
            // below throws on null.
            this.Countries = this.Policy.Compania == "715" ? Session.Content["countries_travel"] as Country[] : Session.Content["countries"] as Country[];
            var countryList = new List<Country>(this.Countries);
            // The copy is sorted by Name with string.Compare, which uses the current culture, and
            // is then written back as a new array.
            countryList.Sort((x, y) => string.Compare(x.Name, y.Name));
            this.Countries = countryList.ToArray();

            // These labels are also the values sent: Send passes the chosen one unchanged as
            // "callback_reason", so the service receives text in the app's language.
            this.CallBackReason = new List<string> { _._("claims"), _._("payment_details"), _._("policy_details"), _._("medical_notification"), _._("Other") };
            this.SelectOption = _._("select_option");

            // Prefilled with today's date as month/day/year; the date picker allows no earlier day.
            this.DateOfCall = DateTime.Now.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Lets the user pick a PDF or image and keeps its name and bytes in File.
        /// </summary>
        private async Task SelectFile()
        {
            // A cancelled pick returns null and keeps the previous file. The notification is
            // raised either way, because File's setter raises none.
            this.File = await RalsavoFile.Pick() ?? this.File;
            this.OnPropertyChanged("File");
        }

        /// <summary>
        /// Sends the request and closes the page on success; a WebserviceException is shown.
        /// </summary>
        private async Task Send()
        {
            // The page is locked and its back button hidden until the request finishes; both are
            // restored on success and on a WebserviceException.
            this.Page.IsBusy = true;
            NavigationPage.SetHasBackButton(this.Page, false);

            var content = new List<KeyValuePair<string, string>>();
            // Attachment pairs are added only when a file name is set. A named file with no bytes
            // sends "file_1" as null, while a 3-byte file is sent as 4 Base64 characters.
            if (!string.IsNullOrEmpty(this.File.FileName))
            {
                content.Add(new KeyValuePair<string, string>("file_1", this.File.DataArray?.Length > 0 ? Convert.ToBase64String(this.File.DataArray) : null));
                content.Add(new KeyValuePair<string, string>("file_1_name", this.File.FileName));
            }
            content.Add(new KeyValuePair<string, string>("policy_number", this.PolicyNumber));
            content.Add(new KeyValuePair<string, string>("policy_owner", this.HolderName));
            content.Add(new KeyValuePair<string, string>("agent_name", this.AgentName));
            // With no member selected, the null-conditional operator sends null rather than
            // throwing.
            content.Add(new KeyValuePair<string, string>("patient", this.MemberSelected?.ClientName));
            content.Add(new KeyValuePair<string, string>("callback_reason", this.SelectedCallBackReason));
            content.Add(new KeyValuePair<string, string>("description", this.Description));
            // Sent as text exactly as bound, starting from the constructor's MM/dd/yyyy value.
            content.Add(new KeyValuePair<string, string>("call_date", this.DateOfCall));
            content.Add(new KeyValuePair<string, string>("country_of_service", this.CountrySelected?.Name));
            content.Add(new KeyValuePair<string, string>("contact_information", this.ContactInformation));

            try
            {
                await this.WebService.CallBackRequest(Session.Content["jwt"] as string, content);

                this.Page.IsBusy = false;
                NavigationPage.SetHasBackButton(this.Page, true);

                await this.PageService.DisplayAlert(_._("success"), _._("success_message"), _._("accept"), null);
                await this.PageService.PopAsync();
            }
            catch (WebserviceException e)
            {
                this.Page.IsBusy = false;
                NavigationPage.SetHasBackButton(this.Page, true);
                // The page is unlocked and stays open with its values, so the request can be sent
                // again.
                await this.PageService.DisplayAlert(_._("error_ocurred"), e.Message, _._("accept"), null);
            }
        }
    }
}
