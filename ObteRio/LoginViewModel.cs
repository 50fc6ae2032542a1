/*
 * Drives the login screen, exposing translated labels and three commands bound to the view.
 * Logging in calls WebService.Auth; on success it saves the returned token and password-changed
 * flag to Options, loads the Session and replaces the main page with a TourView inside a
 * navigation page. Forgot-password sends a reset request for the entered policy. The language
 * picker switches LanguageService, persists the choice and raises change notifications so the
 * bound labels refresh.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace ObteRio
{
	public class LoginViewModel : BaseViewModel
	{
		public ICommand LoginAttempCommand { get; private set; }
		public ICommand ForgotPasswordCommand { get; private set; }
		public ICommand ChangeLanguageCommand { get; private set; }

		public string Policy { get; set; }
		public string Password { get; set; }

		public string PolicyHolder => LanguageService.Translate ("your_policy");
		public string PasswordHolder => LanguageService.Translate ("your_password");
		public string ForgotPasswordText => LanguageService.Translate ("forgot_password");
		public string StringLoginButton => LanguageService.Translate ("login");
		public string StringLanguageButton => LanguageService.Translate ("language");
		public string IconLanguageButton => LanguageService.Icon;

		public LoginViewModel() {
			// Both start as empty strings, so the empty check in ForgotPassword and Policy.ToLower
			// in the failed-login branch work before the user types anything.
			Policy = "";
			Password = "";
			LoginAttempCommand = new Command (async () => await LoginAttemp ());
			ForgotPasswordCommand = new Command (async () => await ForgotPassword ());
			ChangeLanguageCommand = new Command (() => ChangeLanguage ());
		}

		async Task ForgotPassword() {
			// With no policy entered, only an alert is shown: the web service is not called and
			// the busy flag is not touched.
			if (string.IsNullOrEmpty (Policy)) {
				await PageService.DisplayAlert (_._("check_your_data"), _._("no_policy_number"), _._("accept"));
				return;
			}
			Application.Current.MainPage.IsBusy = true;
			try {
				await WebService.ResetPassword (Policy);
				await PageService.DisplayAlert (_._("check_your_email"), _._("password_reset_success"), _._("accept"));
				Application.Current.MainPage.IsBusy = false;
			}
			catch (WebserviceException e) {
				await PageService.DisplayAlert (_._("error_ocurred"), e.Message, _._("accept"));
				Application.Current.MainPage.IsBusy = false;
			}
		}

		async Task LoginAttemp()
		{
			Application.Current.MainPage.IsBusy = true;
			Response response = null;
            try {
				response = await WebService.Auth(Policy, Password);
			} catch(WebserviceException e)
            {
				Application.Current.MainPage.IsBusy = false;
				await PageService.DisplayAlert(_._("error_ocurred"), e.Message, _._("accept"));
			}

			if (response != null && response.Succefull())
			{
				object jwt = response.Data["jwt"];
				// If the server omits changed_password it defaults to true, which skips the
				// security warning below; the cast there expects a bool value.
				object changedPassword = response.Data.ContainsKey("changed_password") ? response.Data["changed_password"] : true;
				Options.Update("jwt", jwt);
				Options.Update("changed_password", changedPassword);
				// The token and flag are persisted before the session loads, so they stay saved
				// even if LoadSession returns false or throws.
				Options.Save();
				bool loginSuccefull = false;
				try
				{
					loginSuccefull = await Session.LoadSession(jwt as string);
				}
				catch(Exception e)
				{
					await PageService.DisplayAlert(_._("error_ocurred"), e.Message, _._("accept"));
				}
				// Busy is cleared here whether LoadSession succeeded, returned false or threw.
				Application.Current.MainPage.IsBusy = false;
				if (loginSuccefull)
				{
					if ((bool)changedPassword == false) {
						await PageService.DisplayAlert (_._("security_password_title"), _._("security_password_message"), _._("accept"));
					}
					PageService.SetPage(new NavigationPage(new TourView())
					{
						BarBackgroundColor = (Color)Resource("PrimaryColor"),
						BarTextColor = (Color)Resource("SecondaryColor"),
						Icon = (FileImageSource)"logo.png",
					});
				}
			}
			else if(response != null)
			{
				// The comparison ignores case, so "ImBeauty" also matches; the option is updated
				// only when the flag is true, and no Options.Save call follows.
				Session.ImBeautiful = Policy.ToLower() == "imbeauty";
				if(Session.ImBeautiful) {
					Options.Update ("imbeautiful", true);
				}
				await PageService.DisplayAlert(_._("incorrect_data"), _._("incorrect_policy_or_password"), _._("accept"));
				Application.Current.MainPage.IsBusy = false;
			}
		}

		async void ChangeLanguage() {
			// The sheet offers three languages, but any non-empty result other than cancel,
			// English, Portuguese or Spanish reaches the final French branch.
			string result = await PageService.DisplayActionSheet (_._("select_language"), _._("cancel"), null, _._("spanish"), _._("english"), _._("portuguese"));
			string[] languages = { _._("spanish"), _._("english"), _._("portuguese"), _._("french") };
			string cancel = _._("cancel");
			if(!string.IsNullOrEmpty(result) && result != cancel){
				if (result.Equals (languages [1])) {
					LanguageService.Change ("en_US");
					Options.Language = "en_US";
				} else if (result.Equals(languages[2])) {
					LanguageService.Change ("pt_BR");
					Options.Language = "pt_BR";
				}
                else if (result.Equals(languages[0])) {
                    LanguageService.Change("es_MX");
                    Options.Language = "es_MX";
                }
                else {
                    LanguageService.Change("fr_FR");
                    Options.Language = "fr_FR";
                }
				Options.Save();
				// Raises change notifications for each translated property so bound controls
				// reread them from LanguageService.
				OnPropertyChanged (nameof (PolicyHolder));
				OnPropertyChanged (nameof (PasswordHolder));
				OnPropertyChanged (nameof (StringLoginButton));
				OnPropertyChanged (nameof (ForgotPasswordText));
				OnPropertyChanged (nameof (StringLanguageButton));
				OnPropertyChanged (nameof (IconLanguageButton));
			}
		}
	}
}
