/*
 * Backs a change-password popup. Setting any of the three password properties reruns
 * CheckPasswords, which updates CanChange and raises its change notification.
 * ChangePasswordCommand sends the old and new passwords with the session's jwt to
 * WebService.ChangePassword. On success it closes the popup, saves a changed_password flag in
 * Options and shows a success alert. A WebserviceException instead shows its message in an error
 * alert.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace ObteRio
{
    public class ChangePasswordPopupModel : BaseViewModel
    {
        private string _oldPassword = "";
        private string _newPassword = "";
        private string _repeatPassword = "";
        public bool IsRunning { get; private set; }
        private bool _canChange;
        private bool _canCancel;
        public bool CanChange { get { return _canChange; } private set { _canChange = value; OnPropertyChanged("CanChange"); } }
        public bool CanCancel { get { return _canCancel; } private set { _canCancel = value; OnPropertyChanged("CanCancel"); } }
        // Wrap to always call CheckPasswords
        public string OldPassword { get { return _oldPassword; } set { _oldPassword = value; CheckPasswords(); } }
        public string NewPassword { get { return _newPassword; } set { _newPassword = value; CheckPasswords(); } }
        public string RepeatPassword { get { return _repeatPassword; } set { _repeatPassword = value; CheckPasswords(); } }
        public ICommand CancelCommand { get; private set;}
        public ICommand ChangePasswordCommand { get; private set;}
        // Needed to pop the popup from the navigationstack, thus 'closing' it
        private PopupPage _popup;

        public ChangePasswordPopupModel(PopupPage popup)
        {
            _popup = popup;
            // CanCancel is set only here and never reset, so cancelling stays enabled for the
            // popup's lifetime.
            CanCancel = true;
            ChangePasswordCommand = new Command(async () => await ChangePassword());
            CancelCommand = new Command(Cancel);
        }
        public bool CheckPasswords()
        {
            // Old "x", new "abc", repeat "abc" gives true. New "" with repeat "" gives false
            // despite matching, because of the length check.
            if(_newPassword.Equals(_repeatPassword) && _newPassword.Length > 0 && !String.IsNullOrEmpty(_oldPassword))
            {
                CanChange = true;
            } else
            {
                CanChange = false;
            }
            return CanChange;
        }
        private async void Cancel()
        {
            await _popup.Navigation.PopPopupAsync();
        }
        private async Task<Response> ChangePassword()
        {
            // IsRunning's setter raises no notification, so each change is followed by an explicit
            // OnPropertyChanged.
            IsRunning = true;
            OnPropertyChanged("IsRunning");

            Response response = null;
            try
            {
                response = await WebService.ChangePassword(Session.Content["jwt"] as string, _oldPassword, _newPassword);
                // Cancel is async void and not awaited, so the popup's closing is not awaited
                // before the flag is saved and the alert is shown.
                Cancel();
                IsRunning = false;
                OnPropertyChanged("IsRunning");
                Options.Update("changed_password", true);
                Options.Save();
                await PageService.DisplayAlert(_._("success"), _._("success_message"), _._("accept"));
            }
            catch (WebserviceException e)
            {
                IsRunning = false;
                OnPropertyChanged("IsRunning");
                await PageService.DisplayAlert(_._("error_ocurred"), e.Message, _._("accept"));
            }
            // Stays null when the service throws a WebserviceException.
            return response;
        }
    }
}
