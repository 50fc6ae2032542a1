/*
 * Binds the travel policy's contact page. At construction it copies the session's flag and policy,
 * then builds four commands. Three of them push a form page through PageService, and the comment
 * command opens a popup instead. Nothing is read from the session again afterwards, so a later
 * change to the session's policy is not seen here.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ObteRio
{
    /// <summary>
    /// The travel policy's contact page: comment, medical notification, pre-existing condition
    /// and the travel claim form.
    /// </summary>
    public class ContactTravelViewModel : BaseViewModel
    {
        public bool ImBeautiful { get; set; }
        public Policy Policy { get; private set; }
        // The Uruguay number shows only to policies of Uruguay (ISO 858).
        public bool IsVisibleUruguay { get; private set; }

        public ICommand CommentCommand { get; private set; }
        public ICommand SubmitMedicNotificationCommand { get; private set; }
        public ICommand SubmitPreexistingConditionCommand { get; private set; }
        public ICommand SubmitClaimTravelCommand { get; private set; }

        public ContactTravelViewModel()
        {
            ImBeautiful = Session.ImBeautiful;
            Policy = (Policy)Session.Content["policy"];
            IsVisibleUruguay = Policy?.Country == "858";
            CommentCommand = new Command(async () => await Comment());
            SubmitMedicNotificationCommand = new Command(async () => await PageService.PushAsync(new MedicalNotificationView()));
            SubmitPreexistingConditionCommand = new Command(async () => await PageService.PushAsync(new PreexistingConditionView()));
            SubmitClaimTravelCommand = new Command(async () => await PageService.PushAsync(new SubmitClaimView()));
        }

        /// <summary>
        /// Unlike the three form commands, the comment action is a popup shown over this page, not
        /// a page pushed on the stack.
        /// </summary>
        async Task Comment()
        {
            await PageService.PushPopupAsync(new ContactPopup(), true);
        }
    }
}
