/*
 * Binds the general contact page. The comment command opens the same ContactPopup as the travel
 * contact page, and the callback command pushes the callback form.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ObteRio
{
    /// <summary>
    /// The contact page: comment and callback request.
    /// </summary>
    public class ContactViewModel : BaseViewModel
    {
        public bool ImBeautiful { get; set; }

        public ICommand CommentCommand { get; private set; }
        public ICommand CallBackCommand { get; private set; }

        public ContactViewModel()
        {
            ImBeautiful = Session.ImBeautiful;
            CommentCommand = new Command(async () => await Comment());
            CallBackCommand = new Command(async () => await PageService.PushAsync(new CallBackFuncionalityView()));
        }

        /// <summary>
        /// This is a popup over the current page, not a navigation push like the callback command.
        /// </summary>
        async Task Comment()
        {
            await PageService.PushPopupAsync(new ContactPopup(), true);
        }
    }
}
