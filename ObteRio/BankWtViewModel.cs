/*
 * Backs a form that collects bank details for the "WT" payment type and posts them to the web
 * service. Both constructors copy the display flag and the current Policy from Session, wire
 * SaveCommand to SaveBtn, fix Type to "WT" and fill the account-type picker with translated
 * labels. SaveBtn builds Spanish-keyed pairs from the bound properties and sends them with the
 * "jwt" token from Session.Content. On success it shows an alert and pops the page; a
 * WebserviceException instead shows its message and leaves the page open.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ObteRio
{
    public class BankWtViewModel : BaseViewModel
    {
        public bool ImBeautiful { get; set; }

        public Policy Policy { get; private set; }
        public ICommand SaveCommand { get; private set; }
        public string BankInformation { get; set; }
        public string Reference { get; set; }
        public string PolicyHolderName { get; set; }
        public string Telephone { get; set; }
        public string Swift { get; set; }
        public string AccountNumber { get; set; }
        public string BankName { get; set; }
        public string Type { get; set; }
        public ContentPage Page { get; private set; }

        public List<string> AccountTypeItems { get; set; }
        public string SelectedAccuntType { get; set; }
        /// <summary>
        /// Translated on every read, so it follows the current language.
        /// </summary>
        public string SelectOption => _._("select_option");

        public BankWtViewModel(ContentPage page)
        {
            ImBeautiful = Session.ImBeautiful;
            Page = page;
            SaveCommand = new Command(async () => {
                await SaveBtn();
            });
            // The explicit cast throws InvalidCastException if the stored session object is not a
            // Policy.
            Policy = (Policy) Session.Content["policy"];
            Type = "WT";
            // An empty selection matches neither translated label in SaveBtn, so no
            // "wt_tipo_cuenta" pair is sent until the user picks one.
            SelectedAccuntType = "";
            AccountTypeItems = new List<string>();
            // Items are translated display labels; SaveBtn maps them back by comparing against the
            // same translations, so a new item here also needs a matching branch there.
            AccountTypeItems.Add(_._("check"));
            AccountTypeItems.Add(_._("savings"));
        }

        /// <summary>
        /// Same setup as the other constructor, plus the BankInformation text, which SaveBtn does
        /// not send.
        /// </summary>
        public BankWtViewModel(ContentPage page, string bankInformation)
        {
            ImBeautiful = Session.ImBeautiful;
            Page = page;
            SaveCommand = new Command(async () => {
                await SaveBtn();
            });
            Policy = (Policy)Session.Content["policy"];
            Type = "WT";
            BankInformation = bankInformation;
            SelectedAccuntType = "";
            AccountTypeItems = new List<string>();
            AccountTypeItems.Add(_._("check"));
            AccountTypeItems.Add(_._("savings"));
        }

        private async Task SaveBtn() 
        {
            // Marks the page busy and hides the back button so the user cannot leave while the
            // request runs; both outcomes below restore them.
            Page.IsBusy = true;
            NavigationPage.SetHasBackButton(Page, false);

            List<KeyValuePair<string, string>> keys = new List<KeyValuePair<string, string>>();

            // Properties the user never filled are added with null values rather than skipped.
            keys.Add(new KeyValuePair<string, string>("tipo_pago", Type));
            keys.Add(new KeyValuePair<string, string>("referencia", Reference));
            keys.Add(new KeyValuePair<string, string>("wt_titular", PolicyHolderName));
            keys.Add(new KeyValuePair<string, string>("wt_swift", Swift));
            keys.Add(new KeyValuePair<string, string>("wt_cuenta", AccountNumber));
            keys.Add(new KeyValuePair<string, string>("wt_banco", BankName));

            // Example: if the picker shows the translation of "check", the fixed value "checking"
            // is sent; the savings label sends "savings"; anything else adds no pair.
            if (SelectedAccuntType == _._("check"))
            {
                keys.Add(new KeyValuePair<string, string>("wt_tipo_cuenta", "checking"));
            }
            else if(SelectedAccuntType == _._("savings"))
            {
                keys.Add(new KeyValuePair<string, string>("wt_tipo_cuenta", "savings"));
            }


            try
            {
                //Send form
                await WebService.SetBankInformation(Session.Content["jwt"] as string, keys);
                // Restores the page before the success alert and the pop back to the previous
                // page.
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
                await PageService.DisplayAlert(_._("success"), _._("success_message"), _._("accept"));
                await PageService.PopAsync();
            }
            catch (WebserviceException ex)
            {
                // The page stays open with the entered values, so the user can change them and
                // press save again.
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
                await PageService.DisplayAlert(_._("warning"), ex.Message, _._("accept"));
                return;
            }
        }
    }
}
