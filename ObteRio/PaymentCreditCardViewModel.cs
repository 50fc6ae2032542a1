/*
 * Collects card details and sends them with the payment's own fields to WebService.Payment using
 * the session's jwt. SaveBtn locks the page and appends each entry as a named field to
 * Pay.Fields(). On success or on a WebserviceException it unlocks the page before showing an
 * alert, and success also pops the form. Unlike the electronic-check form, nothing is compared or
 * checked before sending.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ObteRio
{
    /// <summary>
    /// View model for the card form: saving sends the payment with the card's details to the
    /// billing service, which approves or declines it.
    /// </summary>
    public class PaymentCreditCardViewModel : BaseViewModel
    {
        public bool ImBeautiful { get; set; }
        public PolicyPay Pay { get; private set; }
        public ICommand SaveCommand { get; private set; }
        public string CreditCardNumber { get; set; }
        public string ExpirationDate { get; set; }
        public string CVC { get; set; }
        public string CardHolderName { get; set; }
        public string CardHolderLastname { get; set; }
        public string ZipCode { get; set; }
        public string Email { get; set; }
        public string Telephone { get; set; }
        public string Address { get; set; }
        public ContentPage Page { get; private set; }

        public PaymentCreditCardViewModel(ContentPage page, PolicyPay pay)
        {
            ImBeautiful = Session.ImBeautiful;
            Page = page;
            Pay = pay;
            // Email starts as the payment's e-mail so the member can keep or change it, and the
            // edited value goes out as card_email.
            Email = pay.Email;
            SaveCommand = new Command(async () => await SaveBtn());
        }

        private async Task SaveBtn()
        {
            // Set before the request is built so that the member cannot leave during the payment,
            // and both branches below undo it.
            Page.IsBusy = true;
            NavigationPage.SetHasBackButton(Page, false);
            List<KeyValuePair<string, string>> parameters = Pay.Fields();
            // Entries go out exactly as typed, and an untouched entry is sent as a null value.
            parameters.Add(new KeyValuePair<string, string>("card_number", CreditCardNumber));
            parameters.Add(new KeyValuePair<string, string>("expiration_date", ExpirationDate));
            parameters.Add(new KeyValuePair<string, string>("cvc", CVC));
            parameters.Add(new KeyValuePair<string, string>("card_holder_name", CardHolderName));
            parameters.Add(new KeyValuePair<string, string>("card_holder_lastname", CardHolderLastname));
            parameters.Add(new KeyValuePair<string, string>("zip_code", ZipCode));
            parameters.Add(new KeyValuePair<string, string>("card_email", Email));
            parameters.Add(new KeyValuePair<string, string>("telephone", Telephone));
            parameters.Add(new KeyValuePair<string, string>("address", Address));
            try
            {
                await WebService.Payment(Session.Content["jwt"] as string, parameters);
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
                await PageService.DisplayAlert(_._("success"), _._("success_message_pay"), _._("accept"));
                // Pops the form only after the member closes the success alert.
                await PageService.PopAsync();
            }
            catch (WebserviceException ex)
            {
                // A declined payment shows the billing service's own message.
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
                // The member stays on the form with the entries intact and can try again.
                await PageService.DisplayAlert(_._("error_ocurred"), ex.Message, _._("accept"));
            }
        }
    }
}
