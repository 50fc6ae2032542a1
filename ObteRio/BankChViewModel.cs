/*
 * Collects cheque payment details (beneficiary, address, telephone, reference, city and country)
 * that are bound from a page, and posts them with the payment type "CH" through
 * WebService.SetBankInformation. Both constructors read the policy and the ImBeautiful flag from
 * Session. SaveCommand runs SaveBtn, which locks the page and sends the parameters with the
 * session's jwt. It then either shows a success alert and pops the page, or shows the service's
 * error message.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ObteRio
{
    public class BankChViewModel : BaseViewModel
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

        public BankChViewModel(ContentPage page)
        {
            ImBeautiful = Session.ImBeautiful;
            Page = page;
            // Command takes an Action, so the async lambda runs without the command waiting for
            // the save to finish.
            SaveCommand = new Command(async () => await SaveBtn());
            // This is an explicit cast: a stored object that is not a Policy throws
            // InvalidCastException here, while null passes through.
            Policy = (Policy)Session.Content["policy"];
            Type = "CH";
        }
        public BankChViewModel(ContentPage page, string bankInformation)
        {
            ImBeautiful = Session.ImBeautiful;
            Page = page;
            SaveCommand = new Command(async () => await SaveBtn());
            Policy = (Policy)Session.Content["policy"];
            BankInformation = bankInformation;
            Type = "CH";
        }

        private async Task SaveBtn()
        {
            Page.IsBusy = true;
            // Hiding the back button while the page is busy keeps the user on it until the request
            // ends; both exit paths below restore it.
            NavigationPage.SetHasBackButton(Page, false);
            var parameters = new List<KeyValuePair<string, string>>();
            // Keys are sent in this order, and each value is the property's current binding value,
            // which may be null if the field was never filled.
            parameters.Add(new KeyValuePair<string, string>("tipo_pago", Type));
            parameters.Add(new KeyValuePair<string, string>("cheque_beneficiario", Beneficiary));
            parameters.Add(new KeyValuePair<string, string>("cheque_direccion", Address));
            parameters.Add(new KeyValuePair<string, string>("cheque_telefono", Telephone));
            parameters.Add(new KeyValuePair<string, string>("cheque_referencia", Reference));
            parameters.Add(new KeyValuePair<string, string>("cheque_ciudad", City));
            parameters.Add(new KeyValuePair<string, string>("cheque_pais", CountryCh));
            try
            {
                // The as cast yields null instead of throwing when the stored jwt is not a string.
                await WebService.SetBankInformation(Session.Content["jwt"] as string, parameters);
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
                await PageService.DisplayAlert(_._("success"), _._("success_message"), _._("accept"));
                // PopAsync runs only after the awaited alert is dismissed, so the page closes
                // after the user confirms.
                await PageService.PopAsync();
            }
            catch (WebserviceException we)
            {
                // On a service error the page stays open with the entered values untouched, so the
                // user can retry the save.
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
                await PageService.DisplayAlert(_._("error_ocurred"), we.Message, _._("accept"));

            }
        }
    }
}
