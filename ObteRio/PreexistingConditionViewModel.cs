/*
 * Backs a form that reports a preexisting condition on the current policy. The constructor
 * requires a Policy stored under "policy" in Session.Content, fills the read-only header fields
 * and the member list from it, and sets one of two visibility flags. SelectFile lets the user
 * attach one PDF or image, reading it fully into File. Send turns the attachment and the bound
 * form fields into key/value pairs and posts them with the session's "jwt". It then either closes
 * the page after a success alert or stays on the page and shows the service's error message.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace ObteRio
{
	public class PreexistingConditionViewModel : BaseViewModel
    {
        public bool ImBeautiful { get; set; } = false;
        public ContentPage Page { get; private set; }
        public Country[] Countries{ get; set; }
        public Policy Policy { get; private set; }
        /// <summary>
        /// The empty initial list is replaced by Policy.Members() in the constructor.
        /// </summary>
        public List<PolicyMember> Members { get; private set; } = new List<PolicyMember>();
        public PolicyMember MemberSelected { get; set; }
        public Country CountrySelected{ get; set; }
        public string PolicyNumber { get; private set; }
        public string HolderName { get; private set; }
        public string AgentName { get; private set; }
        public string AgencyName { get; private set; }
        /// <summary>
        /// Starts empty. SelectFile fills its name and bytes, and Send includes the attachment only
        /// when the name is non-empty.
        /// </summary>
        public RalsavoFile File { get; private set; } = new RalsavoFile();
        /// <summary>
        /// These bound fields start as "" rather than null, so fields the user never touched are
        /// posted as empty strings.
        /// </summary>
        public string Diagnostic { get; set; } = "";
        public string Treatment { get; set; } = "";
        public string ServiceDate { get; set; } = "";
        public string CountryOfService { get; set; } = "";
        public string DoctorProvider { get; set; } = "";
        public string HospitalClinic { get; set; } = "";
        public string ContactInformation { get; set; } = "";
        public ICommand SendCommand { get; private set; }
        public ICommand SelectFileCommand { get; private set; }
        /// <summary>
        /// After construction exactly one of IsVisibleBnd_1 and IsVisibleBnd_2 is true.
        /// </summary>
        public bool IsVisibleBnd_1 { get; private set; } = false;
        public bool IsVisibleBnd_2 { get; private set; } = false;
        public PreexistingConditionViewModel(ContentPage page)
        {
            ImBeautiful = Session.ImBeautiful;
            Page = page;
            SelectFileCommand = new Command(async () => await SelectFile());
            SendCommand = new Command(async () => await Send());
            // The "as" cast yields null if the session entry is not a Policy, and the next line
            // then throws NullReferenceException.
            Policy = Session.Content["policy"] as Policy;
            PolicyNumber = Policy.PolicyNumber;
            HolderName = Policy.ClientName;
            AgentName = Policy.AgentName;
            AgencyName = Policy.AgencyName;
            Members = Policy.Members();
            // This is an exact string comparison, so only a Compania of exactly "715" sets the
            // first flag.
            if("715" == Policy.Compania)
            {
                IsVisibleBnd_1 = true;
                IsVisibleBnd_2 = false;
            }
            else
            {
                IsVisibleBnd_2 = true;
                IsVisibleBnd_1 = false;
            }
        }
		private async Task SelectFile ()
		{
            // iOS expects type identifiers and Android expects MIME types, so the same
            // PDF-or-image choice is listed once per platform.
            Dictionary<DevicePlatform, IEnumerable<string>> fileTypesDictionary = new Dictionary<DevicePlatform, IEnumerable<string>>();
            fileTypesDictionary.Add(DevicePlatform.iOS, new string[] { "com.adobe.pdf", "public.image" });
            fileTypesDictionary.Add(DevicePlatform.Android, new string[] { "application/pdf", "image/jpeg", "image/png", "image/jpg" });

            var customFileType = new FilePickerFileType(fileTypesDictionary);

            FileResult fileResult = await FilePicker.PickAsync(new PickOptions
            {
                FileTypes = customFileType,
                PickerTitle = "Pick a file"
            });
            // PickAsync returns null when the user cancels, and File is then left unchanged.
            if (fileResult != null)
            {
                File.FileName = fileResult.FileName;
                // The StreamReader is used only for its BaseStream, so the bytes are copied raw
                // and no text decoding takes place.
                using (System.IO.StreamReader sr = new System.IO.StreamReader(fileResult.OpenReadAsync().Result))
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    sr.BaseStream.CopyTo(ms);
                    File.DataArray = ms.ToArray();
                }
                // File's own members were mutated while the property still refers to the same
                // object, so the change notification is raised by hand.
                OnPropertyChanged("File");
            }
		}
        private async Task Send()
        {
            // While the request runs, the page shows as busy and its back button is hidden. Both
            // the success path and the error path restore them.
            Page.IsBusy = true;
            NavigationPage.SetHasBackButton(Page, false);
            string file1Name = string.IsNullOrEmpty(File.FileName) ? null : File.FileName;
            // A null or zero-length array gives null. Otherwise the bytes become Base64, for
            // example 3 bytes become 4 characters.
            string file1Data = File.DataArray?.Length > 0 ? Convert.ToBase64String(File.DataArray) : null;
            List<KeyValuePair<string,string>> values = new List<KeyValuePair<string,string>>();
            // The file fields depend only on the name, so a named file with no bytes is sent with
            // a null "file_1" value.
            if (file1Name != null)
            {
                values.Add(new KeyValuePair<string, string>("file_1", file1Data));
                values.Add(new KeyValuePair<string, string>("file_1_name", File.FileName));
            }
            values.Add(new KeyValuePair<string, string>("policy_number", PolicyNumber));
            values.Add(new KeyValuePair<string, string>("policy_owner", HolderName));
            values.Add(new KeyValuePair<string, string>("agent_name", AgentName));
            // If no member is selected, "patient" is sent with a null value.
            values.Add(new KeyValuePair<string,string>("patient", MemberSelected?.ClientName));
            values.Add(new KeyValuePair<string, string>("diagnostic", Diagnostic));
            values.Add(new KeyValuePair<string, string>("treatment", Treatment));
            values.Add(new KeyValuePair<string, string>("service_date", ServiceDate));
            values.Add(new KeyValuePair<string, string>("country_of_service", CountryOfService));
            values.Add(new KeyValuePair<string, string>("doctor_provider", DoctorProvider));
            values.Add(new KeyValuePair<string, string>("hospital_clinic", HospitalClinic));
            values.Add(new KeyValuePair<string, string>("contact_information", ContactInformation));
            try
            {
                await WebService.PreexistingCondition(Session.Content["jwt"] as string, values);
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
                // The alert is awaited before PopAsync, so the page closes only after the user
                // dismisses it.
                await PageService.DisplayAlert(_._("success"), _._("success_message"), _._("accept"), null);
                await PageService.PopAsync();
            }
            catch (WebserviceException e)
            {
                // Only WebserviceException is handled here. The page stays open and the
                // exception's message becomes the alert text.
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
                await PageService.DisplayAlert(_._("error_ocurred"), e.Message, _._("accept"), null);
            }

        }
    }
}
