using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;

namespace ObteRio
{
    /// <summary>
    /// Mails a network provider's details to the addresses the member gives. The popup shows the
    /// text that is sent.
    /// </summary>
    public class SendProviderNetworkMailViewModel : SendProviderMailViewModel
    {
        public SendProviderNetworkMailViewModel(PopupPage popup, ProviderNetworkData providerData)
            : base(popup, new KeyValuePair<string, string>("id", providerData.Id))
        {
            ProviderInformation = Information(
                providerData.ProviderName,
                providerData.ProviderType,
                providerData.Speciality,
                providerData.PhoneNumber,
                providerData.Address,
                providerData.City,
                providerData.Country,
                providerData.Website);
        }

        protected override Task<Response> Mail(string jwt, List<KeyValuePair<string, string>> fields) => WebService.MailProviderNetwork(jwt, fields);
    }
}
