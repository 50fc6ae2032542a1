/*
 * Fills a profile screen's display values once, at construction, from the Policy stored in the
 * session content under "policy", and exposes a command that opens a password-change popup. A
 * missing or non-Policy entry makes the constructor throw.
 */
using System;
using System.Net.Http;
using System.Windows.Input;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace ObteRio
{
    public class ProfileViewModel : BaseViewModel
    {
        public bool ImBeautiful { get; set; }

        public Policy _policy { get; private set; }
        public string ClientName { get; private set; }
        public string ClientEmail { get; private set; }
        public string ClientPhone { get; private set; }
        public string ClientPassword { get; private set; }
        public ICommand ChangePasswordCommand { get; private set; }

        public bool IsVisibleChange { get; private set; }

        public ProfileViewModel()
        {
            IsVisibleChange = true;
            ImBeautiful = Session.ImBeautiful;
            _policy = Session.Content["policy"] as Policy;
            ClientName = _policy.ClientName.ToLower();
            ClientEmail = _policy.ClientEmail.ToLower();
            // Uses Celular when Telefono is null or shorter than two characters; e.g. Telefono "5"
            // shows Celular.
            ClientPhone = (_policy.Telefono?.Length ?? 0) < 2 ? _policy.Celular : _policy.Telefono;
            // Shows a fixed mask; the real password is never read.
            ClientPassword = "********";

            // Hides the change option only when company is "212" and bill status is 2.
            if (_policy.Compania == "212" && _policy.BillStatus == 2)
            {               
                IsVisibleChange = false;
            }
            else
                IsVisibleChange = true;

            ChangePasswordCommand = new Command(async () => {
                await ChangePassword();
            });
        }

        async System.Threading.Tasks.Task ChangePassword()
        {
            // Each command execution pushes a new popup instance.
            await PageService.PushPopupAsync(new ChangePasswordPopup(), true);
        }      
    }
}
