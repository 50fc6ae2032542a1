/*
 * Holds the claim search filters for the session's policy and runs them against the web service in
 * two ways. Search fetches the matching claims and pushes a history page built from them.
 * DownloadExcel sends the same filters as a query string and hands the returned spreadsheet to the
 * platform share service. Both read Filters, so a filter added there reaches both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ObteRio
{
    /// <summary>
    /// The claim search: status, service date from, bill number, provider and claim number. A
    /// search opens the matching claims; the Excel button shares the same list as a spreadsheet.
    /// </summary>
    public class ClaimDetailViewModel : BaseViewModel
    {
        /// <summary>
        /// Holds the last search's result; only Search writes it.
        /// </summary>
        private Claim[] Claims;

        public bool ImBeautiful { get; set; }

        public ContentPage Page { get; private set; }
        public Policy Policy { get; private set; }

        public List<StandarObjectList> StatusClaim { get; private set; }
        public StandarObjectList StatusClaimSelected { get; set; }

        // Empty until a date is picked, so a search without one is not limited by date.
        public string HistoryDate { get; set; } = "";
        public string BillNumber { get; set; }
        public string ProviderName { get; set; }
        public string ClaimNumber { get; set; }

        public ICommand SearchCommand { get; private set; }
        public ICommand ExcelCommand { get; private set; }

        public ClaimDetailViewModel(ContentPage page)
        {
            ImBeautiful = Session.ImBeautiful;
            Page = page;
            Policy = Session.Content["policy"] as Policy;
            SearchCommand = new Command(async () => await Search());
            ExcelCommand = new Command(async () => await DownloadExcel());

            // The first entry has an empty id and means "all"; it is selected by default.
            StatusClaim = new List<StandarObjectList>
            {
                new StandarObjectList { ObjectId = "", ObjectName = _._("todos_search") },
                new StandarObjectList { ObjectId = "PENDIENTE", ObjectName = _._("pendiente_search") },
                new StandarObjectList { ObjectId = "APROBADO", ObjectName = _._("aprobado_search") },
                new StandarObjectList { ObjectId = "EN PROCESO", ObjectName = _._("en_proceso_search") }
            };
            StatusClaimSelected = StatusClaim[0];
        }

        /// <summary>
        /// Built anew on each call from the current bindings, so any change applies to the next
        /// request. Text fields never typed into are null here, while HistoryDate starts as an
        /// empty string.
        /// </summary>
        List<KeyValuePair<string, string>> Filters()
        {
            return new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("poliza", Policy.PolicyNumber),
                new KeyValuePair<string, string>("estado", StatusClaimSelected?.ObjectId),
                new KeyValuePair<string, string>("dias_servicio_desde", HistoryDate),
                new KeyValuePair<string, string>("numero_factura", BillNumber),
                new KeyValuePair<string, string>("nombre_proveedor", ProviderName),
                new KeyValuePair<string, string>("numero_reclamo", ClaimNumber)
            };
        }

        async Task Search()
        {
            // The page is locked and its back button hidden during the request. On success the
            // history page is pushed before the lock is lifted.
            Page.IsBusy = true;
            NavigationPage.SetHasBackButton(Page, false);
            try
            {
                Claims = await WebService.ClaimsDetail(Session.Content["jwt"] as string, Filters());
                await PageService.PushAsync(new ClaimHistoryView(Claims));
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
            }
            catch (WebserviceException ex)
            {
                // The lock is lifted before the alert, and the filters stay as entered for another
                // try.
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
                await PageService.DisplayAlert(_._("error_ocurred"), ex.Message, _._("accept"), null);
            }
        }

        /// <summary>
        /// Downloads the search's claims as a spreadsheet and hands it to the share sheet.
        /// </summary>
        async Task DownloadExcel()
        {
            Page.IsBusy = true;
            NavigationPage.SetHasBackButton(Page, false);
            try
            {
                // The base address is read from "url_api" on each call. Each value is
                // percent-escaped and null becomes empty: provider "A&B" goes as
                // "nombre_proveedor=A%26B", and a null status goes as "estado=".
                string url = Session.Content["url_api"]?.ToString() + "/document_claims_excel_app?"
                    + string.Join("&", Filters().Select(pair => pair.Key + "=" + Uri.EscapeDataString(pair.Value ?? "")));
                var file = await WebService.Document(url, Session.Content["jwt"] as string);
                // The downloaded file goes to the platform's IShareable service with a fixed name
                // and the spreadsheet MIME type.
                DependencyService.Get<IShareable>().OpenShareIntent(file, "Claims.xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");
            }
            catch (WebserviceException ex)
            {
                await PageService.DisplayAlert(_._("error_ocurred"), ex.Message, _._("accept"), null);
            }
            // Unlike Search, the lock is lifted after the try, so it is released on success and
            // after a WebserviceException alike.
            Page.IsBusy = false;
            NavigationPage.SetHasBackButton(Page, true);
        }
    }
}
