using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ObteRio
{
    /// <summary>
    /// The travel policy's extension page: extend the coverage opens the trip's details; the
    /// page's hidden buttons lead to the medical notification and the claim forms.
    /// </summary>
    public class ExtendViewModel : BaseViewModel
    {
        public bool ImBeautiful { get; set; }
        public ICommand SubmitExtendCommand { get; private set; }
        public ICommand SubmitMedicNotificationCommand { get; private set; }
        public ICommand SubmitClaimCommand { get; private set; }

        public ExtendViewModel()
        {
            ImBeautiful = Session.ImBeautiful;
            SubmitExtendCommand = new Command(async () => await SubmitExtend());
            SubmitMedicNotificationCommand = new Command(async () => await SubmitMedicNotification());
            SubmitClaimCommand = new Command(async () => await SubmitClaim());
        }

        async Task SubmitExtend()
        {
            await PageService.PushAsync(new SubmitExtendView());
        }

        async Task SubmitMedicNotification()
        {
            await PageService.PushAsync(new MedicalNotificationView());
        }

        async Task SubmitClaim()
        {
            await PageService.PushAsync(new SubmitClaimView());
        }
    }
}
