using System.Threading.Tasks;
using System.Windows.Input;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace ObteRio
{
    /// <summary>
    /// The comment popup: accept is enabled once there is text, and sends it to the insurer.
    /// </summary>
    public class ContactPopupModel : BaseViewModel
    {
        private string _comment = "";
        private bool _canComment;
        private bool _isRunning;
        private PopupPage _popup;

        public string Comment { get { return _comment; } set { _comment = value; CheckCanComment(); } }
        // Raised on every check, also when unchanged: the accept button's command enables it once its
        // bindings are applied, and the check on appearing disables it again.
        public bool CanComment { get { return _canComment; } private set { _canComment = value; OnPropertyChanged(nameof(CanComment)); } }
        public bool IsRunning { get { return _isRunning; } private set { SetValue(ref _isRunning, value); } }

        public ICommand CommentCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }

        public ContactPopupModel(PopupPage popup)
        {
            _popup = popup;
            CommentCommand = new Command(async () => await Send());
            CancelCommand = new Command(async () => await Close());
        }

        public bool CheckCanComment()
        {
            CanComment = !string.IsNullOrWhiteSpace(_comment);
            return CanComment;
        }

        private Task Close()
        {
            return _popup.Navigation.PopPopupAsync();
        }

        private async Task Send()
        {
            IsRunning = true;
            try
            {
                await WebService.Contact(Session.Content["jwt"] as string, _comment);
                await Close();
                IsRunning = false;
                await PageService.DisplayAlert(_._("success"), _._("success_message"), _._("accept"));
            }
            catch (WebserviceException e)
            {
                IsRunning = false;
                // The popup stays open with the comment, so it can be sent again.
                await PageService.DisplayAlert(_._("error_ocurred"), e.Message, _._("accept"));
            }
        }
    }
}
