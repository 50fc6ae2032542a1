/*
 * Collects a provider name, tax ID and service date, defaulting the date to today. Search posts
 * them with the USA convenience document's link and shares the PDF that comes back. Send opens a
 * popup with the same three values, the date formatted the same way. Search keeps the page busy
 * without a back button until it finishes.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ObteRio
{
    /// <summary>
    /// Identify inside the USA: the member's proof of coverage for a provider in the USA, given
    /// the provider's name, tax ID and the service date. Search downloads it and shares it; send
    /// asks for an e-mail address and has it mailed there.
    /// </summary>
    public class IdentifyusaViewModel : BaseViewModel
    {
        public bool ImBeautiful { get; set; }
        public ContentPage Page { get; private set; }
        public string ProviderName { get; set; }
        public string TaxId { get; set; }
        /// <summary>
        /// Initialised once when the view model is created, at midnight of that day.
        /// </summary>
        public DateTime HistoryDate { get; set; } = DateTime.Today;
        public ICommand SearchCommand { get; private set; }
        public ICommand SendProviderIdCommand { get; private set; }
        private Documents _documents;

        public IdentifyusaViewModel(ContentPage page)
        {
            ImBeautiful = Session.ImBeautiful;
            this.Page = page;
            _documents = Session.Content["documents"] as Documents;
            SearchCommand = new Command(async () => await Search());
            SendProviderIdCommand = new Command(async () => await SendProviderId());
        }

        async Task Search()
        {
            Page.IsBusy = true;
            NavigationPage.SetHasBackButton(Page, false);
            try
            {
                var arguments = new List<KeyValuePair<string, string>>();
                arguments.Add(new KeyValuePair<string, string>("nombre_proveedor", ProviderName));
                arguments.Add(new KeyValuePair<string, string>("tax_id", TaxId));
                arguments.Add(new KeyValuePair<string, string>("fecha_servicio", HistoryDate.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture)));
                // Fields the user left untouched go as null values; nothing here checks them
                // before the request.
                Stream stream = await WebService.DocumentForProvider(_documents.TarjetaUSAConvenience.DirectDownload, Session.Content["jwt"] as string, arguments);
                // The shared file is named after the document's label plus ".pdf".
                DependencyService.Get<IShareable>().OpenShareIntent(stream, _documents.TarjetaUSAConvenience.Label + ".pdf", "application/pdf");
            }
            catch (Exception ex)
            {
                await PageService.DisplayAlert(_._("error_ocurred"), _._(ex.Message), _._("accept"), null);
            }
            // Every exception is caught above, so this restore always runs.
            Page.IsBusy = false;
            NavigationPage.SetHasBackButton(Page, true);
        }

        async Task SendProviderId()
        {
            // The popup gets the raw entered values; sending and any checks happen there.
            await PageService.PushPopupAsync(new SendProviderIdPopup(ProviderName, TaxId, HistoryDate.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture)), true);
        }
    }
}
