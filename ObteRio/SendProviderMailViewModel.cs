using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace ObteRio
{
    /// <summary>
    /// Mails a provider's details to the addresses the member gives. The popup shows the text
    /// that is sent. SendProviderNetworkMailViewModel does the same for a network provider.
    /// </summary>
    public class SendProviderMailViewModel : BaseViewModel
    {
        private PopupPage _popup;
        private KeyValuePair<string, string> _provider;

        public string Email { get; set; }
        public string ProviderInformation { get; protected set; }
        public bool VisibleButton { get; private set; }
        public bool VisibleIndicator { get; private set; }
        public bool IsRunning { get; private set; }
        public ICommand CancelCommand { get; private set; }
        public ICommand SendMailCommand { get; private set; }

        public SendProviderMailViewModel(PopupPage popup, ProviderData providerData)
            : this(popup, new KeyValuePair<string, string>("identifiant", providerData.Identifiant))
        {
            ProviderInformation = Information(
                ProviderSearchResultViewModel.ProviderName(providerData),
                providerData.Type?["libelle"],
                string.Join(", ", providerData.SpecialitesSearch().Select(s => s.Libelle)),
                ProviderSearchResultViewModel.Telephones(providerData),
                providerData.Adresse?["ligne"],
                providerData.Adresse?["ville"],
                providerData.Adresse?["pays"],
                providerData.Website);
        }

        /// <param name="provider">The form field and value that name the provider to the service.</param>
        protected SendProviderMailViewModel(PopupPage popup, KeyValuePair<string, string> provider)
        {
            _popup = popup;
            _provider = provider;
            Email = "";
            VisibleButton = true;
            VisibleIndicator = false;
            CancelCommand = new Command(Cancel);
            SendMailCommand = new Command(async () => await SendMail());
        }

        /// <summary>
        /// The provider's name, type, specialties, telephones, address, city, country and website,
        /// a labelled line each.
        /// </summary>
        protected string Information(params object[] values)
        {
            var labels = new[] { "provider_name", "provider_type", "specialties", "telephones", "AddressCh", "CityCh", "CountryCh", "website" };
            return string.Join("\n", labels.Select((label, i) => _._(label) + ": " + values[i]));
        }

        protected virtual Task<Response> Mail(string jwt, List<KeyValuePair<string, string>> fields) => WebService.MailProvider(jwt, fields);

        private async void Cancel()
        {
            await _popup.Navigation.PopPopupAsync();
        }

        private async Task SendMail()
        {
            var fields = new List<KeyValuePair<string, string>>();
            fields.Add(new KeyValuePair<string, string>("email", Email));
            fields.Add(_provider);
            fields.Add(new KeyValuePair<string, string>("information", ProviderInformation));
            try
            {
                await Mail(Session.Content["jwt"] as string, fields);
                await PageService.DisplayAlert(_._("success"), _._("success_message_email"), _._("accept"));
            }
            catch (WebserviceException e)
            {
                await PageService.DisplayAlert(_._("error_ocurred"), e.Message, _._("accept"));
            }
            // The Send button has swapped the buttons for the spinner, so the popup closes either way.
            Cancel();
        }
    }
}
