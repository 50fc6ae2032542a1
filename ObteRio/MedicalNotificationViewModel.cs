/*
 * Backs a page that sends a medical notification for the session's policy. The constructor reads
 * the policy and a country list from Session.Content, fills the read-only header fields and picks
 * which band of controls to show. SelectFileCommand attaches one PDF or image, held in memory in
 * File. SendCommand packs the form fields and the attachment into key/value pairs, posts them with
 * the session's JWT, then closes the page or shows the error.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ObteRio
{
    public class MedicalNotificationViewModel : BaseViewModel
    {
        public bool ImBeautiful { get; set; }
        public ContentPage Page { get; private set; }
        public Country[] Countries { get; set; }
        public Policy Policy { get; private set; }
        public PolicyMember MemberSelected { get; set; }
        public Country CountrySelected { get; set; }
        public List<PolicyMember> Members { get; private set; } = new List<PolicyMember>();
        public string PolicyNumber { get; private set; }
        public string HolderName { get; private set; }
        public string AgentName { get; private set; }
        public string AgencyName { get; private set; }
        public RalsavoFile File { get; private set; } = new RalsavoFile();
        /// <summary>
        /// Form fields start as empty strings and are sent as typed; ServiceDate is prefilled in
        /// the constructor.
        /// </summary>
        public string Diagnostic { get; set; } = "";
        public string Treatment { get; set; } = "";
        public string ServiceDate { get; set; } = "";
        public string CountryOfService { get; set; } = "";
        public string DoctorProvider { get; set; } = "";
        public string HospitalClinic { get; set; } = "";
        public string ContactInformation { get; set; } = "";
        public string BeginDateSickness { get; set; } = "";

        public ICommand SendCommand { get; private set; }
        public ICommand SelectFileCommand { get; private set; }

        public MedicalNotificationViewModel(ContentPage page)
        {
            ImBeautiful = Session.ImBeautiful;

            this.Page = page;

            this.SelectFileCommand = new Command(async () => await SelectFile());
            this.SendCommand = new Command(async () => await this.Send());

            this.Policy = Session.Content["policy"] as Policy;

            this.PolicyNumber = this.Policy.PolicyNumber;
            this.HolderName = this.Policy.ClientName;
            this.AgentName = this.Policy.AgentName;
            this.AgencyName = this.Policy.AgencyName;
            this.Members = this.Policy.Members();

            // Policies with Compania "715" choose from the travel country list, all others from
            // the general list.
            this.Countries = this.Policy.Compania == "715" ? Session.Content["countries_travel"] as Country[] : Session.Content["countries"] as Country[];

            // Sorting a copy keeps the session's array in its original order; names compare in the
            // language active now, matching what is shown.
            var countryList = new List<Country>(this.Countries);
            countryList.Sort((x, y) => string.Compare(x.Name, y.Name));
            this.Countries = countryList.ToArray();

            // Month first, two digits each for month and day and four for the year; the invariant
            // culture keeps slashes as separators whatever the device locale.
            this.ServiceDate = DateTime.Now.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);

            // Exactly one of the two bands is visible, chosen by the same Compania test as the
            // country list.
            if ("715" == this.Policy.Compania)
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

        public bool IsVisibleBnd_1 { get; private set; }

        public bool IsVisibleBnd_2 { get; private set; }
        /// <summary>
        /// Keeps the picked file's name and full contents in File, replacing any earlier pick; on
        /// cancel the picker returns null and File is left unchanged.
        /// </summary>
        private async Task SelectFile()
        {
            // PDF and images are accepted, given as type identifiers on iOS and as MIME types on
            // Android.
            var fileTypes = new FilePickerFileType(new Dictionary<DevicePlatform, IEnumerable<string>>
            {
                { DevicePlatform.iOS, new[] { "com.adobe.pdf", "public.image" } },
                { DevicePlatform.Android, new[] { "application/pdf", "image/jpeg", "image/png", "image/jpg" } },
            });

            PickOptions options = new PickOptions
            {
                FileTypes = fileTypes,
                PickerTitle = "Pick a file"
            };

            var result = await FilePicker.PickAsync(options);
            if (result != null)
            {
                this.File.FileName = result.FileName;

                byte[] bytes;

                // The whole file is copied into memory because Send needs the bytes to
                // Base64-encode them.
                using (StreamReader sr = new StreamReader(result.OpenReadAsync().Result))
                using (var ms = new MemoryStream())
                {
                    sr.BaseStream.CopyTo(ms);
                    bytes = ms.ToArray();
                }

                this.File.DataArray = bytes;

                // File itself is still the same object, so this notification is what tells
                // bindings to re-read its name.
                this.OnPropertyChanged("File");
            }
        }

        /// <summary>
        /// Posts the form and pops the page on success; on a WebserviceException it stays on the
        /// page with the input kept.
        /// </summary>
        private async Task Send()
        {
            // The busy state and hidden back button keep the user on the page while the request
            // runs; both branches below restore them.
            this.Page.IsBusy = true;
            NavigationPage.SetHasBackButton(this.Page, false);

            // An empty name counts as no attachment, and the two file pairs are only added when a
            // name is present.
            var fileName = string.IsNullOrEmpty(this.File.FileName) ? null : this.File.FileName;
            var fileBytes = this.File.DataArray?.Length > 0 ? Convert.ToBase64String(this.File.DataArray) : null;

            var content = new List<KeyValuePair<string, string>>();
            if (fileName != null)
            {
                content.Add(new KeyValuePair<string, string>("file_1", fileBytes));
                content.Add(new KeyValuePair<string, string>("file_1_name", this.File.FileName));
            }

            content.Add(new KeyValuePair<string, string>("policy_number", this.PolicyNumber));
            content.Add(new KeyValuePair<string, string>("policy_owner", this.HolderName));
            content.Add(new KeyValuePair<string, string>("agent_name", this.AgentName));
            // With nothing selected, patient or country is sent as null; the country goes as its
            // name in the current language, not an ISO code.
            content.Add(new KeyValuePair<string, string>("patient", this.MemberSelected?.ClientName));
            content.Add(new KeyValuePair<string, string>("diagnostic", this.Diagnostic));
            content.Add(new KeyValuePair<string, string>("treatment", this.Treatment));
            content.Add(new KeyValuePair<string, string>("service_date", this.ServiceDate));
            content.Add(new KeyValuePair<string, string>("country_of_service", this.CountrySelected?.Name));
            content.Add(new KeyValuePair<string, string>("doctor_provider", this.DoctorProvider));
            content.Add(new KeyValuePair<string, string>("hospital_clinic", this.HospitalClinic));
            content.Add(new KeyValuePair<string, string>("contact_information", this.ContactInformation));
            content.Add(new KeyValuePair<string, string>("begin_date_sickness", this.BeginDateSickness));

            try
            {
                // The value stored as "jwt" in Session.Content is passed to the web service along
                // with the pairs.
                await this.WebService.MedicalNotification(Session.Content["jwt"] as string, content);

                this.Page.IsBusy = false;
                NavigationPage.SetHasBackButton(this.Page, true);

                await this.PageService.DisplayAlert(_._("success"), _._("success_message"), _._("accept"), null);
                // The page is popped only after the user dismisses the success alert.
                await this.PageService.PopAsync();
            }
            catch (WebserviceException e)
            {
                this.Page.IsBusy = false;
                NavigationPage.SetHasBackButton(this.Page, true);
                await this.PageService.DisplayAlert(_._("error_ocurred"), e.Message, _._("accept"), null);
            }
        }
    }
}
