/*
 * Saves the payment type "N/A" through WebService.SetBankInformation, sending only the tipo_pago
 * parameter with the session's jwt. The constructors copy the policy and the ImBeautiful flag from
 * Session. SaveCommand runs SaveBtn, which locks the page during the call and then either pops it
 * after a success alert or shows the service's error.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ObteRio
{
    public class BankNaViewModel : BaseViewModel
    {
        public bool ImBeautiful { get; set; }
        public Policy Policy { get; private set; }
        public ICommand SaveCommand { get; private set; }
        public string BankInformation { get; set; }
        public string Beneficiary { get; set; }
        public string Address { get; set; }
        public string Telephone { get; set; }
        public string Reference { get; set; }
        public string City { get; set; }
        public string CountryCh { get; set; }
        public string Type { get; set; }
        public ContentPage Page { get; private set; }

        public BankNaViewModel(ContentPage page)
        {
            ImBeautiful = Session.ImBeautiful;
            Page = page;
            // The async lambda is wrapped as a plain Action, so executing the command returns at
            // the first await inside SaveBtn.
            SaveCommand = new Command(async () => await SaveBtn());
            Policy = (Policy)Session.Content["policy"];
            Type = "N/A";
        }
        public BankNaViewModel(ContentPage page, string bankInformation)
        {
            ImBeautiful = Session.ImBeautiful;
            Page = page;
            SaveCommand = new Command(async () => await SaveBtn());
            // A stored object of another type throws InvalidCastException on this explicit cast,
            // while null is accepted.
            Policy = (Policy)Session.Content["policy"];
            BankInformation = bankInformation;
            Type = "N/A";
        }

        private async Task SaveBtn() 
        {
            Page.IsBusy = true;
            // IsBusy and the hidden back button are restored both on success and on
            // WebserviceException.
            NavigationPage.SetHasBackButton(Page, false);
            var parameters = new List<KeyValuePair<string, string>>();
            // The list holds a single pair, so the request carries only the payment type.
            parameters.Add(new KeyValuePair<string, string>("tipo_pago", Type));
            try
            {
                await WebService.SetBankInformation(Session.Content["jwt"] as string, parameters);
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
                await PageService.DisplayAlert(_._("success"), _._("success_message"), _._("accept"));
                // The page leaves the navigation stack only after the awaited success alert is
                // dismissed.
                await PageService.PopAsync();
            }
            catch (WebserviceException we)
            {
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
                await PageService.DisplayAlert(_._("error_ocurred"), we.Message, _._("accept"));

            }
        }
    }
}
