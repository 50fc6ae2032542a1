using System.Linq;
using System.Windows.Input;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace ObteRio
{
    /// <summary>
    /// The fields of one claim for its detail popup; the pending status and the ineligibility code
    /// show only when the claim has them.
    /// </summary>
    public class ClaimDetailPopupModel : BaseViewModel
    {
        private PopupPage _popup;

        public bool IsRunning { get; private set; }

        public string Status { get; private set; }
        public string ClaimNumber { get; private set; }
        public string ClientName { get; private set; }
        public string ReceivedDate { get; private set; }
        public string ServiceDateFrom { get; private set; }
        public string ServiceDateTo { get; private set; }
        public string BilledAmount { get; private set; }
        public string PaidAmount { get; private set; }
        public string BillNumber { get; private set; }
        public string AmountNotIneligible { get; private set; }
        public string ProviderName { get; private set; }
        public string DeductibleAmount { get; private set; }
        public string StatusPendiente { get; private set; }
        public bool StatusPendientePresenta { get; private set; }
        public string OtraMoneda { get; private set; }
        public string Codigo { get; private set; }
        public bool CodigoIneligiblePresenta { get; private set; }

        /// <summary>
        /// The grid row of each detail row: row 0 holds the status, so they start at 1.
        /// </summary>
        public int[] RowGrid { get; private set; } = Enumerable.Range(1, 14).ToArray();

        public ICommand CancelCommand { get; private set; }

        public ClaimDetailPopupModel(PopupPage popup, Claim claim)
        {
            _popup = popup;
            CancelCommand = new Command(async () => await _popup.Navigation.PopPopupAsync());

            Status = claim.Status;
            ClaimNumber = claim.ClaimNumber;
            ClientName = claim.ClientName;
            ReceivedDate = claim.ReceivedDate;
            ServiceDateFrom = claim.ServiceDateFrom;
            ServiceDateTo = claim.ServiceDateTo;
            BilledAmount = claim.BilledAmount;
            PaidAmount = claim.PaidAmount;
            BillNumber = claim.BillNumber;
            AmountNotIneligible = claim.AmountNotIneligible;
            ProviderName = claim.ProviderName;
            DeductibleAmount = claim.DeductibleAmount;
            StatusPendiente = claim.StatusPendiente;
            StatusPendientePresenta = !string.IsNullOrEmpty(claim.StatusPendiente);
            OtraMoneda = claim.OtraMoneda;
            Codigo = claim.Codigo;
            CodigoIneligiblePresenta = !string.IsNullOrEmpty(claim.Codigo);
        }

        /// <summary>
        /// The claim detail takes no comment, so there is nothing to enable.
        /// </summary>
        public void CheckCanComment()
        {
        }
    }
}
