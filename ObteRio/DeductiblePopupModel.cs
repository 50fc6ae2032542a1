using System.Windows.Input;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace ObteRio
{
    /// <summary>
    /// The deductible applied and pending, inside and outside the USA, for the member and policy
    /// year the deductible page searched. The inside-USA rows are hidden for policies with the
    /// "EUS" exclusion, as on the claims page.
    /// </summary>
    public class DeductiblePopupModel : BaseViewModel
    {
        public string DaInUSA { get; private set; }
        public string DaOutUSA { get; private set; }
        public string PdInUSA { get; private set; }
        public string PdOutUSA { get; private set; }
        public bool bPresentaInUSA { get; private set; }
        public bool IsRunning { get; private set; }
        public ICommand CancelCommand { get; private set; }
        // Needed to pop the popup from the navigation stack, thus 'closing' it
        private PopupPage _popup;

        public DeductiblePopupModel(PopupPage popup, string da_in_usa, string da_out_usa, string pd_in_usa, string pd_out_usa)
        {
            _popup = popup;
            DaInUSA = da_in_usa;
            DaOutUSA = da_out_usa;
            PdInUSA = pd_in_usa;
            PdOutUSA = pd_out_usa;
            bPresentaInUSA = ((Policy)Session.Content["policy"]).ExclusionUSA != "EUS";
            CancelCommand = new Command(Cancel);
        }

        public DeductiblePopupModel(PopupPage popup, Deductible deductible)
            : this(popup, deductible.DaInUSA, deductible.DaOutUSA, deductible.PdInUSA, deductible.PdOutUSA)
        {
        }

        private async void Cancel()
        {
            await _popup.Navigation.PopPopupAsync();
        }
    }
}
