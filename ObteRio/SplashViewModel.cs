/*
 * Chooses between the dashboard and the login page at startup. Init runs from the constructor
 * without being awaited: it puts a stored token into the session, asks the session service to load
 * it, and shows an alert when loading throws or the password flag is false.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;

namespace ObteRio
{
	public class SplashViewModel : BaseViewModel
	{
		public SplashViewModel()
		{
			Init();
		}

		async void Init()
		{
			WebserviceException ex = null;
			var jwt = Options.Get("jwt", null);
			// A missing flag defaults to true, so the password alert appears only when false was
			// stored.
			var passwordChanged = Options.Get("changed_password", true);
			Session.ImBeautiful = (bool)Options.Get("imbeautiful", false);
			bool loaded = false;
			if (jwt != null && !jwt.Equals(""))
			{
				Session.Content["jwt"] = jwt;
				try
				{
					loaded = await Session.LoadSession(jwt as String);
				}
				catch (WebserviceException e)
				{
					ex = e;
				}
			}
			if(ex == null && loaded != false)
			{
				if (!(bool)passwordChanged)
				{
					await PageService.DisplayAlert(
						Translator.TranslateCurrent("security_password_title"),
						Translator.TranslateCurrent("security_password_message"),
						Translator.TranslateCurrent("accept")
					);
				}
				PageService.SetPage(new DashboardView(), true);
				
			}
			else
			{
				if (ex != null)
				{
					if(ex.Code == 123)
					{
						await PageService.DisplayAlert(
							Translator.TranslateCurrent("error_ocurred"),
							ex.Message,
							Translator.TranslateCurrent("accept")
						);
					}
					else
					{
						await PageService.DisplayAlert(
							Translator.TranslateCurrent("session_expired"),
							Translator.TranslateCurrent("session_expired_message"),
							Translator.TranslateCurrent("accept")
						);
					}
				}
				else
				{
					// With no token, or a load that returned false, the splash stays up for two
					// seconds before login.
					await Task.Delay(2000);
				}
				PageService.SetPage(new LoginView(), false);
			}
		}
	}
}
