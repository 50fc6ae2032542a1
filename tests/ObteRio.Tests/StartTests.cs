/*
 * Exercises the app from launch through the fixture's Start, SignIn and Restart calls. It checks
 * the top page type, the pending alerts, the values kept in OptionsProperties, and the accounts
 * and mails in Store. Account 1000001 is a regular policy and 7150001 a travel policy whose
 * password was never changed. 1000009 is refused for its status. Tests cover the splash, sign-in
 * with the tour, password recovery, language choice, the dashboard tabs, the profile and logout.
 */
using System.Text.Json.Nodes;
using InsurerApi;
using Xunit;

namespace ObteRio.Tests
{
    /// <summary>The start: splash, sign-in, tour, dashboard, language, profile and logout.</summary>
    [Collection("app")]
    public class StartTests
    {
        readonly AppFixture _app;

        public StartTests(AppFixture app)
        {
            _app = app;
        }

        string T(string key) => _app.Translate(key);

        [Fact]
        public void WithoutSavedTokenTheSplashLeadsToLogin()
        {
            _app.Start();
            Assert.IsType<LoginView>(_app.Phone.TopPage);
        }

        [Fact]
        public void SavedTokenLoadsTheSessionAndShowsTheDashboard()
        {
            _app.SignIn();
            // The token saved by sign-in is enough for the restarted app to open the dashboard
            // without the login page.
            string screen = _app.Restart();
            Assert.IsType<HomeView>(_app.Phone.TopPage);
            Assert.Contains(T("dashboard_my_policy_title"), screen);
        }

        [Fact]
        public void TokenTheApiNoLongerKnowsShowsSessionExpiredThenLogin()
        {
            _app.SignIn();
            // Reloading the seed makes the API forget the saved token. At restart the app shows
            // session expired and then returns to login.
            Store.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
            _app.Restart();
            Assert.Equal(T("session_expired"), _app.Phone.PendingAlert.Title);
            _app.Answer(T("accept"));
            Assert.IsType<LoginView>(_app.Phone.TopPage);
        }

        [Fact]
        public void RefusedPolicyShowsTheServiceMessageAtSignInAndAtStart()
        {
            _app.Start();
            _app.Type(T("your_policy"), "1000009");
            _app.Type(T("your_password"), "closed1");
            _app.Tap(T("login"));
            Assert.Equal(T("invalid_status"), _app.Phone.PendingAlert.Message);
            _app.Answer(T("accept"));
            Assert.IsType<LoginView>(_app.Phone.TopPage);

            // At start, the same refusal shows up under the error title, and the user again ends
            // on login.
            _app.Restart();
            Assert.Equal(T("error_ocurred"), _app.Phone.PendingAlert.Title);
            Assert.Equal(T("invalid_status"), _app.Phone.PendingAlert.Message);
            _app.Answer(T("accept"));
            Assert.IsType<LoginView>(_app.Phone.TopPage);
        }

        [Fact]
        public void SignInShowsTheTourThenTheDashboard()
        {
            _app.Start();
            _app.Type(T("your_policy"), "1000001");
            _app.Type(T("your_password"), "secret1");
            _app.Tap(T("login"));
            Assert.IsType<TourView>(_app.Phone.TopPage);
            string screen = _app.Tap(T("begin"));
            Assert.IsType<HomeView>(_app.Phone.TopPage);
            Assert.Contains("Tabs:", screen);
        }

        [Fact]
        public void WrongPasswordShowsIncorrectData()
        {
            _app.Start();
            _app.Type(T("your_policy"), "1000001");
            _app.Type(T("your_password"), "wrong");
            _app.Tap(T("login"));
            Assert.Equal(T("incorrect_data"), _app.Phone.PendingAlert.Title);
            _app.Answer(T("accept"));
            Assert.IsType<LoginView>(_app.Phone.TopPage);
        }

        [Fact]
        public void PasswordNeverChangedShowsTheWarningBeforeTheTour()
        {
            _app.Start();
            _app.Type(T("your_policy"), "7150001");
            _app.Type(T("your_password"), "travel1");
            // This account's first sign-in shows the security password warning before the tour.
            _app.Tap(T("login"));
            Assert.Equal(T("security_password_title"), _app.Phone.PendingAlert.Title);
            _app.Answer(T("accept"));
            Assert.IsType<TourView>(_app.Phone.TopPage);
        }

        [Fact]
        public void ForgotPasswordNeedsThePolicyThenMailsANewOne()
        {
            _app.Start();
            // With no policy number typed, the app asks for one instead of calling the service.
            _app.Tap(T("forgot_password"));
            Assert.Equal(T("no_policy_number"), _app.Phone.PendingAlert.Message);
            _app.Answer(T("accept"));

            _app.Type(T("your_policy"), "1000001");
            _app.Tap(T("forgot_password"));
            Assert.Equal(T("check_your_email"), _app.Phone.PendingAlert.Title);
            Assert.Contains("To: carlos.andrade@example.com", Store.Outbox.Last());
        }

        [Fact]
        public void LanguageChosenOnLoginChangesTheTextsAndIsKept()
        {
            _app.Start();
            _app.Tap(T("language"));
            string screen = _app.Answer(T("spanish"));
            Assert.Equal("es_MX", LanguageService.Instance.Current);
            Assert.Contains(T("login"), screen);

            // Changing the language in code after the choice does not alter the saved option:
            // after Restart it still reads es_MX.
            LanguageService.Instance.Change("en_US");
            _app.Restart();
            Assert.Equal("es_MX", OptionsProperties.Instance.Language);
        }

        [Fact]
        public void LanguageTabChangesTheDashboardTexts()
        {
            _app.SignIn();
            _app.Tab(T("language"));
            string screen = _app.Answer(T("portuguese"));
            Assert.Equal("pt_BR", LanguageService.Instance.Current);
            Assert.Contains(T("dashboard_my_policy_title"), screen);
        }

        [Fact]
        public void HelpOpensTheTourAgain()
        {
            _app.SignIn();
            _app.Tap("help.png");
            Assert.IsType<TourView>(_app.Phone.TopPage);
            _app.Tap(T("begin"));
            Assert.IsType<HomeView>(_app.Phone.TopPage);
        }

        [Fact]
        public void RegularPolicyTabShowsThePolicyPageOfTheApi()
        {
            _app.SignIn();
            string screen = _app.Tap(T("dashboard_my_policy_title"));
            Assert.IsType<PolicyView>(_app.Phone.TopPage);
            // The policy page is an API web page opened with the session token and the current
            // language as query values.
            Assert.Matches(@"Web page: http://127\.0\.0\.1:\d+/api/view_policy\?jwt=\w+&lang=en_US", screen);
        }

        [Fact]
        public void TravelPolicyTabShowsThePolicyAndOpensItsExtension()
        {
            _app.SignIn("7150001", "travel1");
            string screen = _app.Tab(T("dashboard_my_policy_title"));
            Assert.IsType<PolicyTravelView>(_app.Phone.TopPage);
            Assert.Contains("TRAVEL ASSIST PLUS", screen);
            // The country is shown through its translated system_country_ key.
            Assert.Contains(T("system_country_840"), screen);
            Assert.Contains("01/31/2027", screen);
            // The extension page opens from search.png and shows the extended end date.
            screen = _app.Tap("search.png");
            Assert.IsType<PolicyExtensionView>(_app.Phone.TopPage);
            Assert.Contains("02/14/2027", screen);
        }

        [Fact]
        public void ProfileChangesThePasswordAndCancelCloses()
        {
            _app.SignIn();
            _app.Tap(T("dashboard_my_profile_title"));
            // The screen text marks an open popup with "--- Popup".
            Assert.Contains("--- Popup", _app.Tap(T("change_password")));
            Assert.DoesNotContain("--- Popup", _app.Tap(T("cancel")));

            _app.Tap(T("change_password"));
            _app.Type(T("your_actual_password"), "secret1");
            _app.Type(T("your_next_password"), "newpass9");
            _app.Type(T("your_next_repeat_password"), "newpass9");
            _app.Tap(T("accept"));
            Assert.Equal(T("success"), _app.Phone.PendingAlert.Title);
            // The new password is written to the account stored in the API.
            Assert.Equal("newpass9", (string)Store.Section("accounts")["1000001"]["password"]);
        }

        [Fact]
        public void LogoutAsksThenClearsTheToken()
        {
            _app.SignIn();
            _app.Tab(T("shure_go_out_ok"));
            // Answering cancel keeps the user on the logout tab and leaves the saved token in
            // place.
            _app.Answer(T("shure_go_out_cancel"));
            Assert.IsType<LogoutView>(_app.Phone.TopPage);
            Assert.NotEqual("", OptionsProperties.Instance.Get("jwt"));

            _app.Tab(T("language"));
            _app.Answer(T("cancel"));
            _app.Tab(T("shure_go_out_ok"));
            _app.Answer(T("shure_go_out_ok"));
            Assert.IsType<LoginView>(_app.Phone.TopPage);
            // Confirming logout clears the saved token to an empty string and returns to login.
            Assert.Equal("", OptionsProperties.Instance.Get("jwt"));
        }

        [Fact]
        public void PharmacyLocatorShowsThePageUnderConstruction()
        {
            _app.SignIn();
            _app.Tap(T("dashboard_pharmacy_locator_title"));
            Assert.IsType<UnderConstructionView>(_app.Phone.TopPage);
        }
    }
}
