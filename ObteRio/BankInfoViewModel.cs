/*
 * Backs a Xamarin.Forms page that shows coverage details of the policy stored in the session and
 * sends taps on to other pages. The constructor reads the policy once and sets the display
 * strings, colours and row numbers the layout binds to. Each of the five bank commands first runs
 * Search, which fetches bank information with the session token into the shared BankInformation
 * field. It then pushes its form with that data only when the data is present. The other commands
 * push their pages without fetching anything.
 */
using System;
using System.Windows.Input;
using System.Threading.Tasks;
using Xamarin.Forms;
using ObteRio;

namespace ObteRio
{
    public class BankInfoViewModel : BaseViewModel
    {
        /// <summary>
        /// Copied from Session once, when the view model is built.
        /// </summary>
        public bool ImBeautiful { get; set; }
        public Policy Policy { get; private set; }

        public ICommand BankAchCommand { get; private set; }
        public ICommand BankChCommand { get; private set; }
        public ICommand BankWtCommand { get; private set; }
        public ICommand BankPpCommand { get; private set; }
        public ICommand BankNaCommand { get; private set; }
        public ICommand AcumuladoCommand { get; private set; }
        public ICommand DetalleReclamoCommand { get; private set; }
        public ICommand EobCommand { get; private set; }
        public ICommand SubmitClaimCommand { get; private set; }
        
        
        /// <summary>
        /// These display values are set only in the constructor, and only when a policy is found;
        /// otherwise they stay at their defaults.
        /// </summary>
        public string dato_inicio_cobertura { get; private set; }
        public string data_effective_date { get; private set; }
        public string dato_plan { get; private set; }
        public string dato_deducible_in_usa { get; private set; }
        public string dato_deducible_out_usa { get; private set; }
        public string fondo_in_usa { get; private set; }
        public string fondo_out_usa { get; private set; }
        /// <summary>
        /// Used with the two row numbers to place or hide the inside-USA block in the layout.
        /// </summary>
        public bool visible_in_usa { get; private set; }
        public int row_in_usa { get; private set; }
        public int row_out_usa { get; private set; }
        public string _BankInformation { get; private set; }

        /// <summary>
        /// Holds the result of the latest Search. Each search overwrites it, and a failed search
        /// sets it to null.
        /// </summary>
        BankInformation BankInformation;
        public ContentPage Page { get; private set; }

        /// <summary>
        /// The page is kept because Search toggles its busy state and back button.
        /// </summary>
        public BankInfoViewModel(ContentPage page)
        {
            ImBeautiful = Session.ImBeautiful;
            this.Page = page;
            BankAchCommand = new Command(async () => await BankAch());
            BankChCommand = new Command(async () => await BankCh());
            BankWtCommand = new Command(async () => await BankWt());
            BankPpCommand = new Command(async () => await BankPp());
            BankNaCommand = new Command(async () => await BankNa());
            AcumuladoCommand = new Command(async () => await Acumulado());
            SubmitClaimCommand = new Command(async () => await SubmitClaim());
            EobCommand = new Command(async () => await EOB());
            DetalleReclamoCommand = new Command(async () => await DetallesRelamos());
            // Get policy object
            Policy = (Policy)Session.Content["policy"];
            if (Policy != null)
            {
                ///polizas
                dato_inicio_cobertura = Policy.HistoryDateFormated;
                data_effective_date = Policy.EffectiveDateFormated;
                dato_plan = Policy.Plan;
                // The amount is appended as text, so a DeductibleInside of 500 gives "$ 500".
                dato_deducible_in_usa = "$ " + Policy.DeductibleInside;
                dato_deducible_out_usa = "$ " + Policy.DeductibleOutside;

                // With "EUS", the inside-USA block is hidden and the outside-USA block moves up to
                // row 1, taking the lighter background. Otherwise both show, inside at row 2 and
                // outside at row 3, and the colours swap.
                if (Policy.ExclusionUSA == "EUS") {
                    visible_in_usa = false;
                    row_in_usa = 2;
                    row_out_usa = 1;
                    fondo_in_usa = "#EEECED";
                    fondo_out_usa = "#fafafa";
                }
                else
                {
                    visible_in_usa = true;
                    row_in_usa = 2;
                    row_out_usa = 3;
                    fondo_in_usa = "#fafafa";
                    fondo_out_usa = "#EEECED";
                }
            }
        }
        /// <summary>
        /// Fetches first, then opens the form only when OldData is neither null nor empty. After a
        /// failed fetch BankInformation is null, so nothing opens.
        /// </summary>
        async Task BankAch()
        {
            await Search();
            if (BankInformation != null && BankInformation.OldData != "" && BankInformation.OldData != null)
            {
                await PageService.PushAsync(new BankAchView(BankInformation.OldData));
            }
        }
        /// <summary>
        /// Same fetch-then-open pattern as BankAch; only the pushed view differs. The same holds
        /// for the next three methods.
        /// </summary>
        async Task BankCh()
        {
            await Search();
            if (BankInformation != null && BankInformation.OldData != "" && BankInformation.OldData != null)
            {
                await PageService.PushAsync(new BankChView(BankInformation.OldData));
            }
        }
        async Task BankWt()
        {
            await Search();
            if (BankInformation != null && BankInformation.OldData != "" && BankInformation.OldData != null)
            {
                await PageService.PushAsync(new BankWtView(BankInformation.OldData));
            }
        }
        async Task BankPp()
        {
            await Search();
            if (BankInformation != null && BankInformation.OldData != "" && BankInformation.OldData != null)
            {
                await PageService.PushAsync(new BankPpView(BankInformation.OldData));
            }
        }
        async Task BankNa()
        {
            await Search();
            if (BankInformation != null && BankInformation.OldData != "" && BankInformation.OldData != null)
            {
                await PageService.PushAsync(new BankNaView(BankInformation.OldData));
            }
        }
        async Task Comment()
        {
            await PageService.PushPopupAsync(new ContactPopup(), true);
        }
        async Task SubmitClaim()
        {
            await PageService.PushAsync(new SubmitClaimView());
        }
        async Task Acumulado()
        {
            await PageService.PushAsync(new DeductibleView());
        }
        async Task EOB()
        {
            await PageService.PushAsync(new EobView());
        }
        async Task DetallesRelamos()
        {
            await PageService.PushAsync(new ClaimDetailView());
        }
        /// <summary>
        /// Shows the busy state and hides the back button while the request runs. Both the success
        /// path and the WebserviceException path restore them.
        /// </summary>
        async Task Search()
        {
            // Set Loading
            Page.IsBusy = true;
            NavigationPage.SetHasBackButton(Page, false);
            try
            {
                // Search bank information
                BankInformation = await WebService.GetBankInformation(Session.Content["jwt"] as string);
                
                // Unset loading
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
            }
            catch (WebserviceException e)
            {
                // No bank information, so the tap that searched opens no form.
                BankInformation = null;
                // Unset loading
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
                // Display error message
                await PageService.DisplayAlert(_._("error_ocurred"), e.Message, _._("accept"), null);
            }
        }

    }
}
