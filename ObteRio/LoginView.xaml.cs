/*
 * Login page that binds a new view model, hides the navigation bar, and undoes any edit pushing an
 * entry past ten characters.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Net.Http.Headers;

namespace ObteRio
{
    public partial class LoginView : RalsavoContentPage
    {
        public LoginView()
        {
            BindingContext = new LoginViewModel();
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        void PolicyChange(object sender, TextChangedEventArgs e)
        {
            // An edit reaching eleven characters restores the previous text, so that change is
            // discarded.
            if (e.NewTextValue.Length > 10)
            {
                (sender as Entry).Text = e.OldTextValue;
            }
        }
    }
}
