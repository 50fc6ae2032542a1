/*
 * Backs a popup that mails a provider's coverage proof. The provider name, tax ID and service date
 * come in through the constructor, and the address comes in through the bound Comment.
 * CommentCommand posts all four to WebService.SendEmailProviderIdCards with the session token.
 * IsRunning is raised around the call, and the popup is popped through its own Navigation after a
 * successful send or on Cancel.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace ObteRio
{
    /// <summary>
    /// Asks for the e-mail address to which the proof of coverage for the provider is sent.
    /// Accept stays disabled while the address is empty.
    /// </summary>
    public class SendProviderIdPopupModel : BaseViewModel
    {
        private string _comment = "";
        private bool _canComment;
        private string _providerName;
        private string _taxId;
        private string _serviceDate;
        public bool IsRunning { get; private set; }
        /// <summary>
        /// The change is raised by name, so a binding on CanComment can update the Accept button.
        /// IsRunning has no notifying setter, so Send raises its change by hand.
        /// </summary>
        public bool CanComment { get { return _canComment; } private set { _canComment = value; OnPropertyChanged("CanComment"); } }
        // The e-mail address; wrapped to always call CheckCanComment
        public string Comment { get { return _comment; } set { _comment = value; CheckCanComment(); } }
        public ICommand CommentCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }
        // Needed to pop the popup from the navigation stack, thus 'closing' it
        private PopupPage _popup;

        public SendProviderIdPopupModel(PopupPage popup, string nom_proveedor, string taxid, string fecha_servicio)
        {
            _popup = popup;
            _providerName = nom_proveedor;
            _taxId = taxid;
            _serviceDate = fecha_servicio;
            CommentCommand = new Command(async () => await Send());
            CancelCommand = new Command(Cancel);
        }

        public bool CheckCanComment()
        {
            // Whitespace-only text counts as empty: "  " gives false.
            CanComment = !string.IsNullOrWhiteSpace(_comment);
            return CanComment;
        }

        private async void Cancel()
        {
            await _popup.Navigation.PopPopupAsync();
        }

        private async Task Send()
        {
            IsRunning = true;
            OnPropertyChanged("IsRunning");
            try
            {
                await WebService.SendEmailProviderIdCards(Session.Content["jwt"] as string, _comment, _providerName, _taxId, _serviceDate);
                // Popping starts before the success alert is shown. On a WebserviceException the
                // popup stays open, IsRunning is reset and the service's message is shown.
                Cancel();
                IsRunning = false;
                OnPropertyChanged("IsRunning");
                await PageService.DisplayAlert(_._("success"), _._("success_message_email"), _._("accept"));
            }
            catch (WebserviceException e)
            {
                IsRunning = false;
                OnPropertyChanged("IsRunning");
                await PageService.DisplayAlert(_._("error_ocurred"), e.Message, _._("accept"));
            }
        }
    }
}
