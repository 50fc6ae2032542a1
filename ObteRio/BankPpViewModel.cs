/*
 * Saves the payment type "PP" through WebService.SetBankInformation, passing the session's jwt and
 * a single tipo_pago pair. Both constructors pull the policy and the ImBeautiful flag from
 * Session. SaveCommand triggers SaveBtn, which blocks the page and its back button while the
 * request runs. It then returns to the previous page after a success alert, or stays put and shows
 * the service's error message.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ObteRio
{
    public class BankPpViewModel : BaseViewModel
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

        public BankPpViewModel(ContentPage page)
        {
            ImBeautiful = Session.ImBeautiful;
            Page = page;
            // Command accepts an Action here, so the Task from SaveBtn is not observed by the
            // command.
            SaveCommand = new Command(async () => await SaveBtn());
            Policy = (Policy)Session.Content["policy"];
            Type = "PP";
        }
        public BankPpViewModel(ContentPage page, string bankInformation)
        {
            ImBeautiful = Session.ImBeautiful;
            Page = page;
            SaveCommand = new Command(async () => await SaveBtn());
            // The explicit cast throws InvalidCastException if the stored object is not a Policy.
            Policy = (Policy)Session.Content["policy"];
            BankInformation = bankInformation;
            Type = "PP";
        }

        private async Task SaveBtn() 
        {
            Page.IsBusy = true;
            NavigationPage.SetHasBackButton(Page, false);
            var parameters = new List<KeyValuePair<string, string>>();
            // Only this one pair is built, so the request carries only the payment type.
            parameters.Add(new KeyValuePair<string, string>("tipo_pago", Type));
            try
            {
                // If the jwt entry is not a string, the as cast passes null to the service instead
                // of throwing.
                await WebService.SetBankInformation(Session.Content["jwt"] as string, parameters);
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
                await PageService.DisplayAlert(_._("success"), _._("success_message"), _._("accept"));
                // The pop waits for the alert to be dismissed before the page is removed.
                await PageService.PopAsync();
            }
            catch (WebserviceException we)
            {
                // After a WebserviceException the page is unlocked but kept open, so the save can
                // be tried again.
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
                await PageService.DisplayAlert(_._("error_ocurred"), we.Message, _._("accept"));

            }
        }
    }
}
