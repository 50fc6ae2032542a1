/*
 * Checks provider search and network-provider search through the shared AppFixture. Tests sign in,
 * open a search from the dashboard, set pickers and multi-select filters, and run the search. They
 * then check the result pages, the mail popups, the mails captured in Store.Outbox, the shared
 * PDFs and the map links written to the fixture's output. ProviderSearch and NetworkSearch check
 * that the right page opened before any filter is set. Choose wraps the multi-select popup: open
 * it, tap each choice, then close it with Done.
 */
using InsurerApi;
using Xamarin.Forms;
using Xunit;

namespace ObteRio.Tests
{
    /// <summary>
    /// Provider search and its results, the network provider search and its results, and mailing
    /// a provider's details.
    /// </summary>
    [Collection("app")]
    public class ProvidersTests
    {
        readonly AppFixture _app;

        public ProvidersTests(AppFixture app)
        {
            _app = app;
        }

        string T(string key) => _app.Translate(key);

        /// <summary>Checks the given choices in the multi-select popup under a field, then Done.</summary>
        string Choose(string field, params string[] choices)
        {
            _app.Tap(field);
            // Fails at once if the field opened something other than the multi-select popup.
            Assert.IsType<MultipleSelectView>(_app.Phone.TopPopup);
            foreach (string choice in choices)
            {
                _app.Tap(choice);
            }
            // Returns the screen after Done, where chosen entries show as checked rows ending in
            // "] " and the label.
            return _app.Tap(T("done"));
        }

        string ProviderSearch()
        {
            _app.SignIn();
            _app.Tap(T("dashboard_provider_search_title"));
            Assert.IsType<ProviderSearchView>(_app.Phone.TopPage);
            return _app.Phone.Screen;
        }

        string NetworkSearch()
        {
            _app.SignIn();
            _app.Tap(T("dashboard_network_provider_search_title"));
            Assert.IsType<NetworkProviderSearchView>(_app.Phone.TopPage);
            return _app.Phone.Screen;
        }

        [Fact]
        public void ProviderSearchByCountryCityAndTypeShowsTheProvidersWithTheirDetails()
        {
            ProviderSearch();
            // Picking a country fills the city picker, shown as "{all | Quito | Guayaquil}".
            string screen = _app.Pick(T("CountryCh"), "Ecuador");
            Assert.Contains("{" + T("all") + " | Quito | Guayaquil}", screen);
            _app.Pick(T("CityCh"), "Quito");
            Assert.Contains("] Hospital\n", Choose(T("type"), "Hospital"));

            // The search runs with country Ecuador, city Quito and type Hospital. Only Hospital
            // Metropolitano remains, with its phones, address and agreement types shown.
            screen = _app.Tap(T("label_search"));
            Assert.IsType<ProviderSearchResultView>(_app.Phone.TopPage);
            Assert.Contains("] Hospital Metropolitano", screen);
            Assert.DoesNotContain("Vasquez", screen);
            Assert.DoesNotContain("Kennedy", screen);
            Assert.Contains("Office: +593 22998000\nEmergency: +593 22998911", screen);
            Assert.Contains("Av. Mariana de Jesus y Occidental", screen);
            Assert.Contains("Direct payment, Reimbursement", screen);
        }

        /// <summary>
        /// The "all" entries and empty choices do not filter; agreements are filtered on the
        /// results page.
        /// </summary>
        [Theory]
        [InlineData("All", null, "Metropolitano|Vasquez|Kennedy|Andino|Restrepo|Angeles|Hernandez", "")]
        [InlineData(null, "Reimbursement", "Metropolitano|Vasquez|Restrepo|Angeles", "Kennedy|Andino|Hernandez")]
        [InlineData("Doctor", "All", "Vasquez|Restrepo|Hernandez", "Metropolitano|Kennedy|Andino|Angeles")]
        public void ProviderSearchFilters(string type, string agreement, string shown, string hidden)
        {
            ProviderSearch();
            if (type != null)
            {
                // The row value "All" stands for the translated all entry, since that label
                // depends on the language.
                Choose(T("type"), type == "All" ? T("all") : type);
            }
            if (agreement != null)
            {
                Choose(T("agreements"), agreement == "All" ? T("all") : agreement);
            }
            string screen = _app.Tap(T("label_search"));
            Assert.All(shown.Split('|'), name => Assert.Contains(name, screen));
            // RemoveEmptyEntries is needed for the first row: splitting "" gives one empty name,
            // and every screen contains the empty string, so DoesNotContain would fail.
            Assert.All(hidden.Split('|', StringSplitOptions.RemoveEmptyEntries), name => Assert.DoesNotContain(name, screen));
        }

        [Fact]
        public void ProviderSearchWithoutResultsSaysSo()
        {
            ProviderSearch();
            // A name that matches no provider leads to the no_datos text on the results page.
            _app.Type(T("provider_name"), "nobody");
            string screen = _app.Tap(T("label_search"));
            Assert.Contains(T("no_datos"), screen);
        }

        [Fact]
        public void ProviderMailSendsTheDetailsAndCancelCloses()
        {
            ProviderSearch();
            _app.Pick(T("CountryCh"), "Colombia");
            _app.Tap(T("label_search"));
            _app.Tap("email.png");
            // Cancel must close the popup without sending anything.
            _app.Tap(T("cancel"));
            Assert.Null(_app.Phone.TopPopup);

            string screen = _app.Tap("email.png");
            Assert.IsType<SendProviderMailView>(_app.Phone.TopPopup);
            // The popup is filled with the chosen provider's details; here that is the only
            // Colombian result.
            Assert.Contains(T("provider_name") + ": Laboratorio Andino", screen);
            _app.Type("Emails:", "member@example.com");
            _app.Tap(T("send"));
            Assert.Equal(T("success_message_email"), _app.Phone.PendingAlert.Message);
            _app.Answer(T("accept"));
            Assert.Null(_app.Phone.TopPopup);
            // Store.Outbox keeps the mails the API sent, and the last one has to carry the address
            // typed and the provider's phones.
            Assert.Contains("To: member@example.com", Store.Outbox.Last());
            Assert.Contains(T("telephones") + ": Office: +57 16011234", Store.Outbox.Last());
        }

        [Fact]
        public void FailedMailShowsTheServiceMessage()
        {
            ProviderSearch();
            _app.Tap(T("label_search"));
            _app.Tap("email.png");
            // Sending with no address typed gets the service's own message under the error title.
            // The popup still closes, and no mail is sent.
            _app.Tap(T("send"));
            Assert.Equal(T("error_ocurred"), _app.Phone.PendingAlert.Title);
            Assert.Equal("Missing field: email", _app.Phone.PendingAlert.Message);
            _app.Answer(T("accept"));
            Assert.Null(_app.Phone.TopPopup);
            Assert.Empty(Store.Outbox);
        }

        [Fact]
        public void NetworkSearchByCountryAndTypeShowsTheNetworkProviders()
        {
            NetworkSearch();
            string screen = _app.Pick(T("CountryCh"), "Colombia");
            // Colombia's city list holds only Bogota, after the all entry.
            Assert.Contains("{" + T("all") + " | Bogota}", screen);
            _app.Pick(T("CountryCh"), "Ecuador");
            Choose(T("type"), "Hospital");

            // With Ecuador and type Hospital, the results show Hospital Vozandes and Omni
            // Hospital, while Pediatrico and Santa Fe are filtered out.
            screen = _app.Tap(T("label_search"));
            Assert.IsType<NetworkProviderSearchResultView>(_app.Phone.TopPage);
            Assert.Contains("] Hospital Vozandes", screen);
            Assert.Contains("] Omni Hospital", screen);
            Assert.DoesNotContain("Pediatrico", screen);
            Assert.DoesNotContain("Santa Fe", screen);
            Assert.Contains("+593 2 2262142", screen);
        }

        [Fact]
        public void NetworkSearchWithoutResultsSaysSo()
        {
            NetworkSearch();
            _app.Type(T("provider_name"), "nobody");
            Assert.Contains(T("no_datos"), _app.Tap(T("label_search")));
        }

        /// <summary>The map button shows only for a provider with coordinates and opens its place.</summary>
        [Theory]
        [InlineData("Vozandes", "https://maps.google.com/maps?q=-0.1732,-78.4886")]
        [InlineData("Pediatrico", null)]
        public void NetworkMapButton(string name, string address)
        {
            NetworkSearch();
            _app.Type(T("provider_name"), name);
            string screen = _app.Tap(T("label_search"));
            Assert.Equal(address != null, screen.Contains("map.png"));
            if (address != null)
            {
                _app.Tap("map.png");
                // Opening the map writes its link into the fixture's output, and that line is
                // checked here.
                Assert.Contains("Opening: " + address + "\n", _app.Output);
            }
        }

        [Fact]
        public void NetworkPdfsOfOneProviderAndOfAllResultsAreShared()
        {
            NetworkSearch();
            _app.Pick(T("CountryCh"), "Ecuador");
            _app.Tap(T("label_search"));

            // The download button on the first result, Hospital Vozandes, warns with a
            // slow-operation alert before sharing a PDF of that provider alone.
            _app.Tap("download.png");
            Assert.Equal(T("slow_operation_title"), _app.Phone.PendingAlert.Title);
            _app.Answer(T("accept"));
            string one = _app.Shared("InfoProviderNetwork.pdf");
            Assert.StartsWith("%PDF", one);
            Assert.Contains("providerName: Hospital Vozandes", one);
            Assert.DoesNotContain("Omni", one);

            // The PDF button shares every result in one file, with the count on its first line: 3
            // for Ecuador.
            _app.Tap("PDF");
            _app.Answer(T("accept"));
            string all = _app.Shared("InfoAllProvidersNetwork.pdf");
            Assert.Contains("Network providers: 3", all);
            Assert.Contains("providerName: Centro Medico Pediatrico Quito", all);
            Assert.Contains("providerName: Omni Hospital", all);
        }

        [Fact]
        public void NetworkMailSendsTheDetails()
        {
            NetworkSearch();
            _app.Pick(T("CountryCh"), "Mexico");
            _app.Tap(T("label_search"));
            _app.Tap("email.png");
            // Network results use their own mail popup type, though the flow matches provider
            // mail.
            Assert.IsType<SendProviderNetworkMailView>(_app.Phone.TopPopup);
            _app.Type("Emails:", "member@example.com");
            _app.Tap(T("send"));
            Assert.Equal(T("success_message_email"), _app.Phone.PendingAlert.Message);
            _app.Answer(T("accept"));
            Assert.Null(_app.Phone.TopPopup);
            Assert.Contains("To: member@example.com", Store.Outbox.Last());
            Assert.Contains(T("provider_name") + ": Laboratorio Clinico Chopo", Store.Outbox.Last());
        }
    }
}
