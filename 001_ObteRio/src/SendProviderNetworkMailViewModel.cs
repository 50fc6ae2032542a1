using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace ObteRio
{
    /// <summary>
    /// Mails a network provider's details to the addresses the member gives. The popup shows the
    /// text that is sent.
    /// </summary>
    public class SendProviderNetworkMailViewModel : BaseViewModel
    {
        private PopupPage _popup;
        private ProviderNetworkData _providerData;

        public string Email { get; set; }
        public string ProviderInformation { get; private set; }
        public bool VisibleButton { get; private set; }
        public bool VisibleIndicator { get; private set; }
        public bool IsRunning { get; private set; }
        public ICommand CancelCommand { get; private set; }
        public ICommand SendMailCommand { get; private set; }

        public SendProviderNetworkMailViewModel(PopupPage popup, ProviderNetworkData providerData)
        {
            _popup = popup;
            _providerData = providerData;
            Email = "";
            VisibleButton = true;
            VisibleIndicator = false;
            ProviderInformation = string.Join("\n", new[]
            {
                _._("provider_name") + ": " + providerData.ProviderName,
                _._("provider_type") + ": " + providerData.ProviderType,
                _._("specialties") + ": " + providerData.Speciality,
                _._("telephones") + ": " + providerData.PhoneNumber,
                _._("AddressCh") + ": " + providerData.Address,
                _._("CityCh") + ": " + providerData.City,
                _._("CountryCh") + ": " + providerData.Country,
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
            fields.Add(new KeyValuePair<string, string>("id", _providerData.Id));
            fields.Add(new KeyValuePair<string, string>("information", ProviderInformation));
            try
            {
                await WebService.MailProviderNetwork(Session.Content["jwt"] as string, fields);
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
