/*
 * Backs a claim-submission form. The constructor fills read-only policy data, member and currency
 * choices and six claim reasons from the session, and creates the commands the page triggers.
 * SelectFile fills up to five attachment slots one pick at a time, checking each file's size and
 * copying its bytes into that slot's own RalsavoFile. Send requires at least one slot to have a
 * file name. It base64-encodes the attachment bytes, flattens them with the form fields into an
 * ordered key/value list, and posts it with the session's "jwt" value through WebService.Claim.
 * Page.IsBusy and the back button are switched off while sending and restored on success, on a
 * WebserviceException, or when no file was chosen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Linq;

namespace ObteRio
{
    public class SubmitClaimViewModel : BaseViewModel
    {
        /// <summary>
        /// Copied once from Session.ImBeautiful in the constructor, so later session changes are
        /// not reflected here.
        /// </summary>
        public bool ImBeautiful { get; set; }

        public Policy Policy { get; private set; }

        /// <summary>
        /// Raw currency list from the session; it is an empty array when the session value is null
        /// or not a Currency[].
        /// </summary>
        public Currency[] Currency_ { get; set; }

        /// <summary>
        /// Its ObjectId, which is a Currency.Id, is posted as "currency"; with no selection, null
        /// is posted.
        /// </summary>
        public StandarObjectList CurrencySelected { get; set; }

        /// <summary>
        /// Projection of Currency_ into id/name pairs in the same order.
        /// </summary>
        public List<StandarObjectList> Currencies { get; private set; }

        /// <summary>
        /// False for policies whose Compania is "715" and true otherwise; it is fixed at
        /// construction.
        /// </summary>
        public bool IsVisibleCurrency { get; private set; }


        #region Properties

        public string PolicyNumber { get; private set; }

        public string HolderName { get; private set; }

        public string AgentName { get; private set; }

        public string AgencyName { get; private set; }

        /// <summary>
        /// True only when Policy.Compania is "715"; IsVisibleBnd_2 is always its opposite.
        /// </summary>
        public bool IsVisibleBnd_1 { get; private set; }

        public bool IsVisibleBnd_2 { get; private set; }

        public string ClientPhone { get; set; }

        public string ClientEmail { get; set; }

        /// <summary>
        /// Sent unchanged as type_currency; like AmountClaim and DepartureDate, it is not parsed or
        /// validated in this class.
        /// </summary>
        public string TypeCurrency { get; set; }

        public string AmountClaim { get; set; }

        public string DepartureDate { get; set; }

        private BankInformation _BankInformation;

        #endregion

        #region Combos

        /// <summary>
        /// Display texts of the reasons, where index i holds reason i+1.
        /// </summary>
        public List<string> ReasonClaim { get; private set; }

        /// <summary>
        /// The same six reasons, each paired with its number as ObjectId, so Send posts "1" to "6"
        /// as reason_claim rather than the translated text.
        /// </summary>
        public List<StandarObjectList> ReasonClaim2 { get; private set; }

        /// <summary>
        /// When nothing is selected, reason_claim is posted as null.
        /// </summary>
        public StandarObjectList ReasonClaimSelected { get; set; }

        #endregion

        #region Command

        public ICommand SendCommand { get; private set; }

        /// <summary>
        /// Each of the five file commands passes its own slot number to SelectFile, so command N
        /// only ever fills FileN.
        /// </summary>
        public ICommand SelectFile1Command { get; private set; }

        public ICommand SelectFile2Command { get; private set; }

        public ICommand SelectFile3Command { get; private set; }

        public ICommand SelectFile4Command { get; private set; }

        public ICommand SelectFile5Command { get; private set; }

        public ICommand BankInfoCommand { get; private set; }

        #endregion

        #region File

        /// <summary>
        /// Filled in place by SelectFile; a non-null FileName is what marks the slot as used in
        /// Send's at-least-one-file check.
        /// </summary>
        public RalsavoFile File1 { get; private set; }

        public RalsavoFile File2 { get; private set; }

        public RalsavoFile File3 { get; private set; }

        public RalsavoFile File4 { get; private set; }

        public RalsavoFile File5 { get; private set; }

        #endregion

        #region Members

        /// <summary>
        /// Insured people from Policy.Members(). The first one is preselected; with an empty list
        /// MemberSelected is null, and policy_claimant is then posted as null.
        /// </summary>
        public List<PolicyMember> Members { get; private set; }

        public PolicyMember MemberSelected { get; set; }

        #endregion

        public string Description { get; set; }

        /// <summary>
        /// Posted unchanged as bank_information.
        /// </summary>
        public string BankInformation { get; set; }

        public string PayType { get; set; }

        /// <summary>
        /// The page whose IsBusy flag and back button are toggled around submission and when a file
        /// is too large.
        /// </summary>
        public ContentPage Page { get; private set; }

        private bool canDownload = true;

        /// <summary>
        /// Fills the form from the session's policy; company 715 (travel) gets the travel fields,
        /// the others the agent, description and currency.
        /// </summary>
        public SubmitClaimViewModel(ContentPage page)
        {
            ImBeautiful = Session.ImBeautiful;
            Page = page;
            SendCommand = new Command(async () => await Send());
            SelectFile1Command = new Command(async () => await SelectFile(1));
            SelectFile2Command = new Command(async () => await SelectFile(2));
            SelectFile3Command = new Command(async () => await SelectFile(3));
            SelectFile4Command = new Command(async () => await SelectFile(4));
            SelectFile5Command = new Command(async () => await SelectFile(5));
            BankInfoCommand = new Command(async () => await BankInfoView());
            // Five empty slots whose FileName stays null until a file is accepted, which the file
            // check in Send depends on.
            File1 = new RalsavoFile();
            File2 = new RalsavoFile();
            File3 = new RalsavoFile();
            File4 = new RalsavoFile();
            File5 = new RalsavoFile();

            // Precondition: Session.Content must hold a Policy under "policy"; a null entry leaves
            // Policy null, and the next line then throws.
            Policy = (Policy)Session.Content["policy"];
            PolicyNumber = Policy.PolicyNumber;
            HolderName = Policy.ClientName;
            AgentName = Policy.AgentName;
            AgencyName = Policy.AgencyName;
            Members = Policy.Members();
            MemberSelected = Members.FirstOrDefault();

            // The as/?? pair turns a null or differently typed entry into an empty array, so
            // Currencies becomes an empty list rather than null.
            Currency_ = Session.Content["currencies"] as Currency[] ?? new Currency[0];
            Currencies = Currency_.Select(currency => new StandarObjectList { ObjectId = currency.Id, ObjectName = currency.Name }).ToList();

            ReasonClaim = new List<string>();
            ReasonClaim2 = new List<StandarObjectList>();
            // Reasons are numbered 1 to 6, with texts from the keys reason_claim_1 to
            // reason_claim_6; changing the count means changing this bound and the translation
            // keys together.
            for (int reason = 1; reason <= 6; reason++)
            {
                ReasonClaim.Add(_._("reason_claim_" + reason));
                ReasonClaim2.Add(new StandarObjectList { ObjectId = reason.ToString(), ObjectName = _._("reason_claim_" + reason) });
            }

            // Plain string comparison on the company code. For example, "715" gives IsVisibleBnd_1
            // = true, IsVisibleBnd_2 = false and IsVisibleCurrency = false.
            IsVisibleBnd_1 = Policy.Compania == "715";
            IsVisibleBnd_2 = !IsVisibleBnd_1;
            IsVisibleCurrency = !IsVisibleBnd_1;
        }

        #region Commands
        /// <summary>
        /// Only navigates; nothing in this class reads data back from the pushed page.
        /// </summary>
        private async Task BankInfoView()
        {
            await PageService.PushAsync(new BankInfoView());
        }

        /// <summary>
        /// Picks a PDF or image into slot number (1–5). Cancelling changes nothing. A file over the
        /// limit shows an error and keeps the slot's earlier content. Any other number still opens
        /// the picker but stores nothing.
        /// </summary>
        private async Task SelectFile(int number)
        {
            // Filters differ per platform: iOS entries are UTType identifiers and Android entries
            // are MIME types.
            var customFileType = new FilePickerFileType(
                new Dictionary<DevicePlatform, IEnumerable<string>>
                {
                    { DevicePlatform.iOS, new[] { "com.adobe.pdf", "public.image" } }, // or general UTType values
                    { DevicePlatform.Android, new[] { "application/pdf", "image/jpeg", "image/png", "image/jpg" } }
                });

            var pickResult = await FilePicker.PickAsync(new PickOptions
            {
                FileTypes = customFileType,
                PickerTitle = "Pick a file"
            });


            // The size is read before the slot is chosen, from a separate stream opened only for
            // its length; a cancelled pick yields 0.
            var fileSize = GetFileSize(pickResult);
            // 3 * 1024 * 1024 = 3,145,728 bytes; a file of exactly that size is accepted because
            // the test below uses <=.
            var maxFileSize = 3 * 1024 * 1024;

            switch (number)
            {
                case 1:
                    #region File Select 1
                    if (pickResult != null)
                    {
                        

                        if (fileSize <= maxFileSize)
                        {
                            File1.FileName = pickResult.FileName;
                            // Only BaseStream is used, so the bytes are copied raw and never
                            // decoded as text; disposing the reader also disposes the picked
                            // stream.
                            using (var stream = new StreamReader(pickResult.OpenReadAsync().Result))
                            {
                                using (var memoryStream = new MemoryStream())
                                {
                                    stream.BaseStream.CopyTo(memoryStream);
                                    this.File1.DataArray = memoryStream.ToArray();
                                }
                            }
                            // The slot object is changed in place rather than replaced, so the
                            // change is raised explicitly for anything bound to File1.
                            this.OnPropertyChanged(nameof(File1));

                        }
                        else
                        {
                            // The busy flag and back button are reset here as well, the same way
                            // Send resets them when it finishes.
                            Page.IsBusy = false;
                            NavigationPage.SetHasBackButton(Page, true);
                            await this.PageService.DisplayAlert(_._("error_ocurred"), _._("error_size_file"), _._("accept"));

                        }

                    }
                    #endregion
                    break;
                case 2:
                    #region File Select 2
                    if (pickResult != null)
                    {
                        if (fileSize <= maxFileSize)
                        {
                            File2.FileName = pickResult.FileName;
                            using (var stream = new StreamReader(pickResult.OpenReadAsync().Result))
                            {
                                using (var memoryStream = new MemoryStream())
                                {
                                    stream.BaseStream.CopyTo(memoryStream);
                                    File2.DataArray = memoryStream.ToArray();
                                }
                            }
                            OnPropertyChanged(nameof(File2));
                        }
                        else
                        {
                            Page.IsBusy = false;
                            NavigationPage.SetHasBackButton(Page, true);
                            await this.PageService.DisplayAlert(_._("error_ocurred"), _._("error_size_file"), _._("accept"));

                        }

                    }
                    #endregion

                    break;
                case 3:
                    #region File Select 3
                    if (pickResult != null)
                    {
                        if (fileSize <= maxFileSize)
                        {
                            File3.FileName = pickResult.FileName;
                            using (var stream = new StreamReader(pickResult.OpenReadAsync().Result))
                            {
                                using (var memoryStream = new MemoryStream())
                                {
                                    stream.BaseStream.CopyTo(memoryStream);
                                    File3.DataArray = memoryStream.ToArray();
                                }
                            }

                            OnPropertyChanged(nameof(File3));
                        }
                        else
                        {
                            Page.IsBusy = false;
                            NavigationPage.SetHasBackButton(Page, true);
                            await this.PageService.DisplayAlert(_._("error_ocurred"), _._("error_size_file"), _._("accept"));

                        }

                    }
                    #endregion
                    break;
                case 4:
                    #region File Select 4
                    if (pickResult != null)
                    {
                        if (fileSize <= maxFileSize)
                        {
                            File4.FileName = pickResult.FileName;
                            using (var stream = new StreamReader(pickResult.OpenReadAsync().Result))
                            {
                                using (var memoryStream = new MemoryStream())
                                {
                                    stream.BaseStream.CopyTo(memoryStream);
                                    File4.DataArray = memoryStream.ToArray();
                                }
                            }

                            OnPropertyChanged(nameof(File4));
                        }
                        else
                        {
                            Page.IsBusy = false;
                            NavigationPage.SetHasBackButton(Page, true);
                            await this.PageService.DisplayAlert(_._("error_ocurred"), _._("error_size_file"), _._("accept"));

                        }

                    }
                    #endregion
                    break;
                case 5:
                    #region File Select 5
                    if (pickResult != null)
                    {
                        if (fileSize <= maxFileSize)
                        {
                            File5.FileName =  pickResult.FileName;
                            using (var stream = new StreamReader(pickResult.OpenReadAsync().Result))
                            {
                                using (var memoryStream = new MemoryStream())
                                {
                                    stream.BaseStream.CopyTo(memoryStream);
                                    File5.DataArray = memoryStream.ToArray();
                                }
                            }

                            OnPropertyChanged(nameof(File5));
                        }
                        else
                        {
                            Page.IsBusy = false;
                            NavigationPage.SetHasBackButton(Page, true);
                            await this.PageService.DisplayAlert(_._("error_ocurred"), _._("error_size_file"), _._("accept"));

                        }

                    }
                    #endregion
                    break;

                // Slot numbers outside 1–5 fall through without storing the picked file.
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns 0 for a cancelled pick; otherwise it returns the Length of a freshly opened
        /// stream, which is disposed right after reading.
        /// </summary>
        private long GetFileSize(FileResult pickResult)
        {
            if (pickResult == null)
                return 0;
            using (var stream = pickResult.OpenReadAsync().Result)
            {
                return stream.Length;
            }

        }

        /// <summary>
        /// Validates, builds the post list and submits once per call; the page is popped only after
        /// a successful call.
        /// </summary>
        private async Task Send()
        {
            bool fileCheckFailed = false;
            Page.IsBusy = true;

            // Back navigation is blocked while the request runs.
            NavigationPage.SetHasBackButton(Page, false);
            // Only names are checked: a slot counts as used once its FileName is non-null, even if
            // it holds no data.
            if (File1.FileName != null || File2.FileName != null || File3.FileName != null || File4.FileName != null || File5.FileName != null)
            {
                fileCheckFailed = false;
            }
            else
            {
                await this.PageService.DisplayAlert(_._("error"), _._("file_claim"), _._("accept"));
                fileCheckFailed = true;
            }
            if (fileCheckFailed == false)
            {
                #region file to base64       
                // Empty names are treated like null, so a slot whose FileName is "" passes the
                // check above but adds no file_N entries.
                var file1Id = String.IsNullOrEmpty(File1.FileName) ? null : File1.FileName;
                // Missing or empty data becomes null rather than an empty base64 string; for a
                // named slot, file_N is then still posted with a null value.
                var file1Data = this.File1.DataArray != null && this.File1.DataArray.Length > 0 ? Convert.ToBase64String(File1.DataArray) : null;

                var file2Id = String.IsNullOrEmpty(File2.FileName) ? null : File2.FileName;
                var file2Data = this.File2.DataArray != null && this.File2.DataArray.Length > 0 ? Convert.ToBase64String(File2.DataArray) : null;

                var file3Id = String.IsNullOrEmpty(File3.FileName) ? null : File3.FileName;
                var file3Data = this.File3.DataArray != null && this.File3.DataArray.Length > 0 ? Convert.ToBase64String(File3.DataArray) : null;

                var file4Id = String.IsNullOrEmpty(File4.FileName) ? null : File4.FileName;
                var file4Data = this.File4.DataArray != null && this.File4.DataArray.Length > 0 ? Convert.ToBase64String(File4.DataArray) : null;

                var file5Id = String.IsNullOrEmpty(File5.FileName) ? null : File5.FileName;
                var file5Data = this.File5.DataArray != null && this.File5.DataArray.Length > 0 ? Convert.ToBase64String(File5.DataArray) : null;
                #endregion

                // A list of pairs keeps the order of insertion, and every field below is added
                // even when its value is null.
                var postData = new List<KeyValuePair<String, String>>();

                // Slot numbers are kept as they are. For example, if only File3 is filled, just
                // file_3 and file_3_name are sent, with no renumbering.
                if (file1Id != null)
                {
                    postData.Add(new KeyValuePair<string, string>("file_1", file1Data));
                    postData.Add(new KeyValuePair<string, string>("file_1_name", File1.FileName));
                }
                if (file2Id != null)
                {
                    postData.Add(new KeyValuePair<string, string>("file_2", file2Data));
                    postData.Add(new KeyValuePair<string, string>("file_2_name", File2.FileName));
                }
                if (file3Id != null)
                {
                    postData.Add(new KeyValuePair<string, string>("file_3", file3Data));
                    postData.Add(new KeyValuePair<string, string>("file_3_name", File3.FileName));
                }
                if (file4Id != null)
                {
                    postData.Add(new KeyValuePair<string, string>("file_4", file4Data));
                    postData.Add(new KeyValuePair<string, string>("file_4_name", File4.FileName));
                }
                if (file5Id != null)
                {
                    postData.Add(new KeyValuePair<string, string>("file_5", file5Data));
                    postData.Add(new KeyValuePair<string, string>("file_5_name", File5.FileName));
                }
                // These fields are sent whatever Compania is, whether or not the page showed them.
                postData.Add(new KeyValuePair<string, string>("policy_number", PolicyNumber));
                postData.Add(new KeyValuePair<string, string>("policy_owner", HolderName));
                postData.Add(new KeyValuePair<string, string>("policy_claimant", MemberSelected?.ClientName));
                postData.Add(new KeyValuePair<string, string>("agent_name", AgentName));
                postData.Add(new KeyValuePair<string, string>("reason_claim", ReasonClaimSelected?.ObjectId));
                postData.Add(new KeyValuePair<string, string>("contact_info_phone", ClientPhone));
                postData.Add(new KeyValuePair<string, string>("contact_info_email", ClientEmail));
                postData.Add(new KeyValuePair<string, string>("description", Description));
                postData.Add(new KeyValuePair<string, string>("departure_date", DepartureDate));
                postData.Add(new KeyValuePair<string, string>("amount_claim", AmountClaim));
                postData.Add(new KeyValuePair<string, string>("type_currency", TypeCurrency));
                postData.Add(new KeyValuePair<string, string>("bank_information", this.BankInformation));
                postData.Add(new KeyValuePair<string, string>("currency", CurrencySelected?.ObjectId));

                #region service
                try
                {
                    // The token comes from Session.Content["jwt"]; a value that is not a string
                    // becomes null through as.
                    await WebService.Claim(Session.Content["jwt"] as String, postData);

                    Page.IsBusy = false;
                    NavigationPage.SetHasBackButton(Page, true);
                    await this.PageService.DisplayAlert(_._("success"), _._("success_message"), _._("accept"));
                    // Returns to the previous page only after the user dismisses the success
                    // alert.
                    await PageService.PopAsync();

                }
                catch (WebserviceException ex)
                {
                    // Only WebserviceException is handled here; its message is shown to the user
                    // as the error text.
                    Page.IsBusy = false;
                    NavigationPage.SetHasBackButton(Page, true);
                    await this.PageService.DisplayAlert(_._("error_ocurred"), ex.Message, _._("accept"));
                }
                #endregion
            }
            else
            {
                // The missing-file alert was already shown above, so only the busy state and back
                // button are restored.
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
            }
        }
        #endregion

    }
}
