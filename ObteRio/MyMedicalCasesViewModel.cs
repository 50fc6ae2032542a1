/*
 * Drives the medical-cases search screen. The constructor turns the status and provider lists of a
 * MedicalCases object into picker entries, puts an entry with an empty id at the head of each list
 * and preselects it. Search sends the policy number, the selected status and provider ids,
 * HistoryDate and CaseNumber with the session JWT to WebService.MedicalCasesInformation, stores
 * the returned array and pushes a history view built from it. The Excel command reads the same
 * filters, asks the user to confirm, downloads a spreadsheet and hands it to the platform share
 * service. While a request runs, the page is marked busy and its back button is hidden.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ObteRio
{
    public class MyMedicalCasesViewModel : BaseViewModel
    {
        /// <summary>
        /// Search sets this and ViewHistory reads it, so ViewHistory is only meaningful after a
        /// successful Search.
        /// </summary>
        private MedicalCase[] MedicalCasePolicy;

        public bool ImBeautiful { get; set; }

        public String HistoryDate { get; set; } = "";

        public ContentPage Page { get; private set; }
        public Policy Policy { get; private set; }

        public String BillNumber { get; set; }

        public String CaseNumber { get; set; }

        public List<StatusMedicalCases> Status_ { get; private set; } = new List<StatusMedicalCases>();

        public List<StandarObjectList> StatusMedicalCases { get; private set; } = new List<StandarObjectList>();

        public StandarObjectList StatusMedicalCaseSelected { get; set; }

        public List<ProvidersMedicalCases> ProviderName_ { get; private set; } = new List<ProvidersMedicalCases>();

        public MedicalCases Medicalcases_ { get; set; }

        public List<StandarObjectList> ProviderMedicalCases { get; private set; } = new List<StandarObjectList>();

        public StandarObjectList ProviderMedicalCaseSelected { get; set; }

        public List<View> ClaimsStacks { get; private set; }

        public ICommand SearchCommand { get; private set; }

        public ICommand ExcelCommand { get; private set; }

        public ICommand SubmitMedicNotificationCommand { get; private set; }

        /// <summary>
        /// medicalCases must have non-null Status and Providers arrays, because StatusSearch and
        /// ProvidersSearch iterate them. Policy stays null if Session.Content["policy"] is not a
        /// Policy.
        /// </summary>
        public MyMedicalCasesViewModel(ContentPage page, MedicalCases medicalCases)
        {
            ImBeautiful = Session.ImBeautiful;
            this.Page = page;

            Status_ = medicalCases.StatusSearch();
            ProviderName_ = medicalCases.ProvidersSearch();
            Medicalcases_ = medicalCases;

            SearchCommand = new Command(async () => { await Search(); });
            ExcelCommand = new Command(async () => { await DownloadXLS(); });
            SubmitMedicNotificationCommand = new Command(async () => { await SubmitMedicNotification(); });

            Policy = Session.Content["policy"] as Policy;
            var objectList_status = new List<StandarObjectList>();
            // The head entry has an empty ObjectId, so choosing it sends an empty string as the
            // estado value. For example, two statuses from the server give a three-entry list with
            // index 0 preselected.
            objectList_status.Add(new StandarObjectList { ObjectId = "", ObjectName = _._("all") });
            foreach (StatusMedicalCases status in Status_)
            {
                objectList_status.Add(new StandarObjectList { ObjectId = status.Estado, ObjectName = status.NombreEstado });
            }
            this.StatusMedicalCases = objectList_status;
            StatusMedicalCaseSelected = objectList_status[0];

            var objectList_provider = new List<StandarObjectList>();
            // Provider entries carry IdProveedor as their ObjectId, and that id is what Search and
            // DownloadExcel send under the nombre_proveedor key.
            objectList_provider.Add(new StandarObjectList { ObjectId = "", ObjectName = _._("all") });
            foreach (ProvidersMedicalCases provider in ProviderName_)
            {
                objectList_provider.Add(new StandarObjectList { ObjectId = provider.IdProveedor, ObjectName = provider.NombreProveedor });
            }
            this.ProviderMedicalCases = objectList_provider;
            ProviderMedicalCaseSelected = objectList_provider[0];

        }

        async Task Search()
        {
            // The busy flag and the hidden back button keep the user on this page until the
            // request returns.
            Page.IsBusy = true;
            NavigationPage.SetHasBackButton(Page, false);

            var arguments = new List<KeyValuePair<String, String>>();

            arguments.Add(new KeyValuePair<String, String>("poliza", Policy.PolicyNumber));
            // If no item is selected, the null-conditional operator yields a null value for this
            // argument instead of throwing.
            arguments.Add(new KeyValuePair<String, String>("estado", StatusMedicalCaseSelected?.ObjectId));
            arguments.Add(new KeyValuePair<String, String>("dias_servicio_desde", HistoryDate));
            arguments.Add(new KeyValuePair<String, String>("nombre_proveedor", ProviderMedicalCaseSelected?.ObjectId));
            arguments.Add(new KeyValuePair<String, String>("numero_caso", CaseNumber));


            try
            {

                // The returned array replaces any earlier result before ViewHistory reads it.
                MedicalCasePolicy = await WebService.MedicalCasesInformation(Session.Content["jwt"] as string, arguments);

                // The history page is pushed before the busy state is cleared.
                await ViewHistory();

                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);

            }
            catch (WebserviceException ex)
            {
                // Restores the page state from the try block before the error alert is shown.
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
                await PageService.DisplayAlert(_._("error_ocurred"), ex.Message, _._("accept"), null);
            }
        }


        async Task ViewHistory()
        {
            await PageService.PushAsync(new MedicalCasesHistoryView(MedicalCasePolicy));
        }

        async Task SubmitMedicNotification()
        {
            await PageService.PushAsync(new MedicalNotificationView());
        }


        async Task DownloadXLS()
        {
            // Reads the policy from the same session key that the constructor used to set Policy.
            String NumberPolicy = (Session.Content["policy"] as Policy).PolicyNumber;
            String StatusCases = StatusMedicalCaseSelected.ObjectId;
            String DateHistoryCase = HistoryDate;
            String Case = this.CaseNumber;
            String ProviderCase = this.ProviderMedicalCaseSelected.ObjectId;
            // ProviderCase is passed before Case, which matches the nombre_proveedor and
            // p_numero_caso parameter order.
            await DownloadExcel(NumberPolicy, StatusCases, DateHistoryCase, ProviderCase, Case);

        }

        /// <summary>
        /// Does nothing unless the user confirms the slow-operation alert. The alert returns true
        /// for the accept button.
        /// </summary>
        public async Task DownloadExcel(String poliza, String estado, String fecha_desde, String nombre_proveedor, String p_numero_caso)
        {
            if (await PageService.DisplayAlert(_._("slow_operation_title"), _._("slow_operation_message"), _._("accept"), _._("cancel")))
            {

                Page.IsBusy = true;
                NavigationPage.SetHasBackButton(Page, false);
                try
                {
                    // The values are URL-encoded, so "&", "+" or spaces reach the server as typed.
                    // If url_api is missing, the URL starts at the path.
                    String url = Session.Content["url_api"]?.ToString() + "/document_medical_cases_excel_app?poliza=" + WebUtility.UrlEncode(poliza) + "&estado=" + WebUtility.UrlEncode(estado) + "&dias_servicio_desde=" + WebUtility.UrlEncode(fecha_desde) + "&nombre_proveedor=" + WebUtility.UrlEncode(nombre_proveedor) + "&numero_caso=" + WebUtility.UrlEncode(p_numero_caso);
                    var file = await WebService.Document(url, Session.Content["jwt"] as string);

                    // Hands the downloaded file to the platform IShareable implementation under
                    // the name MedicalCases.xlsx with the xlsx MIME type.
                    DependencyService.Get<IShareable>().OpenShareIntent(file, "MedicalCases.xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");
                }
                catch (Exception ex)
                {
                    // Catches every exception type, so any failure during the download or share
                    // ends here and is shown as an alert.
                    await PageService.DisplayAlert(_._("error_ocurred"), _._(ex.Message), _._("accept"), null);
                }
                // Runs after both success and failure, because the catch block does not rethrow.
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
            }
        }
    }
}
