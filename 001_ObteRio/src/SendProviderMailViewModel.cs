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
    /// that is sent.
    /// </summary>
    public class SendProviderMailViewModel : BaseViewModel
    {
        private PopupPage _popup;
        private ProviderData _providerData;

        public string Email { get; set; }
        public string ProviderInformation { get; private set; }
        public bool VisibleButton { get; private set; }
        public bool VisibleIndicator { get; private set; }
        public bool IsRunning { get; private set; }
        public ICommand CancelCommand { get; private set; }
        public ICommand SendMailCommand { get; private set; }

        public SendProviderMailViewModel(PopupPage popup, ProviderData providerData)
        {
            _popup = popup;
            _providerData = providerData;
            Email = "";
            VisibleButton = true;
            VisibleIndicator = false;
            ProviderInformation = string.Join("\n", new[]
            {
                _._("provider_name") + ": " + ProviderSearchResultViewModel.ProviderName(providerData),
                _._("provider_type") + ": " + providerData.Type?["libelle"],
                _._("specialties") + ": " + string.Join(", ", providerData.SpecialitesSearch().Select(s => s.Libelle)),
                _._("telephones") + ": " + ProviderSearchResultViewModel.Telephones(providerData),
                _._("AddressCh") + ": " + providerData.Adresse?["ligne"],
                _._("CityCh") + ": " + providerData.Adresse?["ville"],
                _._("CountryCh") + ": " + providerData.Adresse?["pays"],
                _._("website") + ": " + providerData.Website
            });
            CancelCommand = new Command(Cancel);
            SendMailCommand = new Command(async () => await SendMail());
        }

        private async void Cancel()
        {
            await _popup.Navigation.PopPopupAsync();
        }

        private async Task SendMail()
        {
            var fields = new List<KeyValuePair<string, string>>();
            fields.Add(new KeyValuePair<string, string>("email", Email));
            fields.Add(new KeyValuePair<string, string>("identifiant", _providerData.Identifiant));
            fields.Add(new KeyValuePair<string, string>("information", ProviderInformation));
            try
            {
                await WebService.MailProvider(Session.Content["jwt"] as string, fields);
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
