/*
 * Runs the app through the AppFixture shared by the "app" collection to check the document, ID
 * card, EOB, deductible, USA identification and travel extension screens. Each test signs in
 * first. It then drives controls by their translated labels, answers any pending alert, and
 * asserts on the returned screen text, the type of the top page or popup, and the fixture's output
 * log. A shared file is checked in two steps: its "Shared:" line must appear in the output before
 * its text is read back. Some tests change Store data after signing in, so later service calls see
 * the changed state.
 */
using InsurerApi;
using Xamarin.Forms;
using Xunit;

namespace ObteRio.Tests
{
    /// <summary>
    /// Plan documents, my documents, ID cards, EOBs, deductibles, identification in the USA and
    /// the travel extension.
    /// </summary>
    [Collection("app")]
    public class DocumentsTests
    {
        /// <summary>
        /// Injected by xUnit from the "app" collection, so every test in the collection drives the
        /// same running app, phone and output log.
        /// </summary>
        readonly AppFixture _app;

        public DocumentsTests(AppFixture app)
        {
            _app = app;
        }

        /// <summary>
        /// Looks up a resource key through the fixture, so assertions compare against the label
        /// text the app itself shows.
        /// </summary>
        string T(string key) => _app.Translate(key);

        /// <summary>The text of a file the app has just shared (the lines of the stand-in's PDF).</summary>
        string Shared(string name)
        {
            // Checking the output first makes a missing share fail here, with the expected name in
            // the message, before the file is read.
            Assert.Contains("Shared: " + name, _app.Output);
            return _app.Shared(name);
        }

        /// <summary>
        /// Signs in and opens My documents. It returns the screen text after the tap so callers can
        /// assert on the list; the defaults are the policy most tests use.
        /// </summary>
        string MyDocuments(string policy = "1000001", string password = "secret1")
        {
            _app.SignIn(policy, password);
            return _app.Tap(T("dashboard_my_documents_title"));
        }

        [Fact]
        public void PlanDocumentAsksThenIsDownloadedAndShared()
        {
            _app.SignIn();
            _app.Tap(T("dashboard_my_plan_title"));
            Assert.IsType<PlanView>(_app.Phone.TopPage);
            _app.Tap("Table of benefits");
            Assert.Equal(T("slow_operation_title"), _app.Phone.PendingAlert.Title);
            _app.Answer(T("cancel"));
            Assert.DoesNotContain("Shared:", _app.Output);

            _app.Tap("Table of benefits");
            _app.Answer(T("accept"));
            Assert.Contains("(Document: tabla_beneficios)", Shared("Table of benefits.pdf"));
        }

        [Theory]
        [InlineData("1000001", "secret1", "dashboard_my_documents_ca_gl", "Certificate of insurance", "COVID-19 letter")]
        [InlineData("7150001", "travel1", "dashboard_my_documents", "Certificate of coverage", "Insurability letter")]
        public void MyDocumentsShowsTheDocumentsTheValidationAllows(string policy, string password, string heading, string certificate, string hidden)
        {
            // Each row gives a policy, the key of the heading it must show, the certificate it
            // lists and one document it must hide. For example, the travel policy shows the plain
            // heading and hides the insurability letter. The virtual ID card shows for both
            // policies and the annex for neither.
            string screen = MyDocuments(policy, password);
            Assert.IsType<DocumentsView>(_app.Phone.TopPage);
            Assert.Contains(T(heading), screen);
            Assert.Contains(certificate, screen);
            Assert.Contains(T("id_card_virtual"), screen);
            Assert.DoesNotContain(hidden, screen);
            Assert.DoesNotContain("Annex A", screen);
        }

        [Fact]
        public void MyDocumentsDownloadsInTheLanguageOfTheApp()
        {
            _app.SignIn();
            // The entry label is read before the language changes, so the tap matches the
            // dashboard text that was already rendered.
            string entry = T("dashboard_my_documents_title");
            LanguageService.Instance.Change("pt_BR");
            _app.Tap(entry);
            _app.Tap("Carta de boas-vindas");
            _app.Answer(T("accept"));
            // The file name follows the new language, but the document code inside the shared file
            // stays the same.
            Assert.Contains("(Document: carta_bienvenida)", Shared("Carta de boas-vindas.pdf"));
        }

        [Fact]
        public void DownloadErrorShowsTheServiceMessage()
        {
            MyDocuments();
            // Reloading the seed after sign-in makes the session the app holds fail. The alert
            // shows the service's own message, and once it is acknowledged the page must stay open
            // and no longer be busy.
            Store.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
            _app.Tap("Contract");
            _app.Answer(T("accept"));
            Assert.Equal(T("error_ocurred"), _app.Phone.PendingAlert.Title);
            Assert.Equal("Invalid or expired session token", _app.Phone.PendingAlert.Message);
            _app.Answer(T("accept"));
            Assert.IsType<DocumentsView>(_app.Phone.TopPage);
            Assert.False(_app.Phone.TopPage.IsBusy);
        }

        [Fact]
        public void InsurabilityLetterOfTheMemberAndLanguagePicked()
        {
            MyDocuments();
            string screen = _app.Tap("Insurability letter");
            Assert.IsType<InsurabilityLetterSelect>(_app.Phone.TopPopup);
            // Accept stays disabled until a member and a language are picked, and Cancel closes
            // the popup.
            Assert.Contains(T("accept") + " (disabled)", screen);
            _app.Tap(T("cancel"));
            Assert.Null(_app.Phone.TopPopup);

            _app.Tap("Insurability letter");
            _app.Pick(T("select_option"), "Maria Andrade");
            _app.Pick(T("select_language"), T("portuguese"));
            _app.Tap(T("accept"));
            Assert.Null(_app.Phone.TopPopup);
            string letter = Shared("Insurability letter.pdf");
            // The picked member and language reach the generated letter as that member's client
            // code and the language code.
            Assert.Contains("(insured: C1002)", letter);
            Assert.Contains("(lang: PT)", letter);
        }

        [Theory]
        [InlineData("1000001", "secret1", "Name: Carlos", "Plan: GLOBAL HEALTH PREMIER")]
        [InlineData("7150001", "travel1", "Ana Rivas", "7150001")]
        public void VirtualIdCardsOnePerMemberShareAndExpand(string policy, string password, string name, string line)
        {
            MyDocuments(policy, password);
            string screen = _app.Tap(T("id_card_virtual"));
            Assert.IsType<IdCardView>(_app.Phone.TopPage);
            Assert.Contains(name, screen);
            Assert.Contains(line, screen);

            _app.Tap(T("share"));
            _app.Answer(T("accept"));
            // For each policy, the shared card carries the client code of the policy's own member.
            string client = policy == "1000001" ? "C1001" : "T2001";
            Assert.Contains("(insured: " + client + ")", Shared("DIGITAL_ID_CARD_RALSAVO.pdf"));

            screen = _app.Tap(T("expand"));
            Assert.IsType<IdCardExpandView>(_app.Phone.TopPage);
            Assert.Contains(name, screen);
            // Flipping shows the back of the card, which lacks the member name.
            Assert.DoesNotContain(name, _app.Tap(T("flip_card")));
            _app.Run("back");
            // The pattern requires landscape output before portrait output, so the expanded card
            // turns landscape and going back restores portrait.
            Assert.Matches("Orientation: landscape\n(.|\n)*Orientation: portrait\n", _app.Output);
        }

        [Fact]
        public void UsaCardsShowTheMembersIdsAndShareTheUsaCard()
        {
            MyDocuments();
            string screen = _app.Tap("USA card");
            Assert.IsType<IdCardUSView>(_app.Phone.TopPage);
            // The front lists one pipe-joined row per member; this one is the second member of the
            // policy.
            Assert.Contains("Maria Andrade | WC1002 | 09/03/1983 | G-77001 | F | 01/15/2024", screen);
            // The back of the USA card carries the policy number.
            Assert.Contains("1000001", _app.Tap(T("flip_card")));

            _app.Tap(T("share"));
            _app.Answer(T("accept"));
            string card = Shared("USA_CONVENIENCE_ID_CARD_RALSAVO.pdf");
            Assert.Contains("(Document: tarjeta_usa_convenience)", card);
            Assert.Contains("(insured: C1001)", card);
        }

        [Fact]
        public void EobsListTheClaimsAndShareTheEob()
        {
            _app.SignIn();
            string screen = _app.Tap(T("title_eob"));
            Assert.IsType<EobView>(_app.Phone.TopPage);
            Assert.Contains("R-2026-0101", screen);
            Assert.Contains("Direct payment", screen);
            // The search icon on a claim row shares that claim's EOB, whose document code is
            // "eob_" followed by the claim number.
            _app.Tap("search.png");
            _app.Answer(T("accept"));
            Assert.Contains("(Document: eob_R-2026-0101)", Shared("EobRALSAVO.pdf"));
        }

        [Theory]
        [InlineData("", "$ 600.00")]
        [InlineData("EUS", null)]
        public void DeductibleOfTheMemberAndYearPicked(string exclusion, string pendingInUsa)
        {
            _app.SignIn();
            // The exclusion is written after sign-in, and the restart makes the app read the
            // policy again. An empty exclusion shows the inside-USA line with its pending amount;
            // "EUS" hides that line.
            Store.Policy("1000001")["exclusion_usa"] = exclusion;
            _app.Restart();
            _app.Tap(T("dashboard_my_claim_title"));
            _app.Tap(T("acumulado"));
            Assert.IsType<DeductibleView>(_app.Phone.TopPage);
            string screen = _app.Tap(T("label_search"));
            Assert.IsType<DeductiblePopup>(_app.Phone.TopPopup);
            Assert.Contains("$ 350.00", screen);
            // Ties the presence of the inside-USA label to whether the row expects a pending
            // amount.
            Assert.Equal(pendingInUsa != null, screen.Contains(T("inside_usa")));
            if (pendingInUsa != null)
            {
                Assert.Contains(pendingInUsa, screen);
            }
            _app.Tap(T("back_button"));
            Assert.Null(_app.Phone.TopPopup);

            // A second search, for another member and an earlier policy year, is refused. The
            // alert message names that member's client code.
            _app.Pick(T("claimant"), "Maria Andrade");
            _app.Pick(T("policy_year"), "01/15/2025 - 01/14/2026");
            _app.Tap(T("label_search"));
            Assert.Equal(T("error_ocurred"), _app.Phone.PendingAlert.Title);
            Assert.Contains("C1002", _app.Phone.PendingAlert.Message);
        }

        [Fact]
        public void IdentifyInTheUsaSharesAndMailsTheProofOfCoverage()
        {
            _app.SignIn();
            _app.Tap(T("dashboard_identify_inside_usa_title"));
            _app.Type(T("provider_name"), "Mercy Clinic");
            _app.Type(T("tax_Id_proveedor"), "123456789");
            // The fixture's date command takes the control number and an ISO date. The shared card
            // shows the date in month/day/year form.
            _app.Run("date " + _app.Number(T("service_date")) + " 2026-12-01");
            _app.Tap(T("label_search"));
            Assert.Contains("(fecha_servicio: 12/01/2026)", Shared("USA card.pdf"));

            string screen = _app.Tap(T("label_email"));
            // In the e-mail popup, Accept stays disabled until an address is typed.
            Assert.Contains(T("accept") + " (disabled)", screen);
            _app.Type(T("your_email"), "desk@clinic.example");
            _app.Tap(T("accept"));
            Assert.Equal(T("success_message_email"), _app.Phone.PendingAlert.Message);
            Assert.Null(_app.Phone.TopPopup);
            // The last mail in the Store outbox is the one this send produced. Its body lists the
            // provider, tax ID and service date on consecutive lines.
            string mail = Store.Outbox.Last();
            Assert.Contains("To: desk@clinic.example", mail);
            Assert.Contains("Provider: Mercy Clinic\nTax ID: 123456789\nService date: 12/01/2026", mail);
        }

        [Theory]
        [InlineData("7150001", "travel1", true)]
        [InlineData("1000001", "secret1", false)]
        public void TravelPolicyExtendsItsCoverage(string policy, string password, bool travel)
        {
            string screen = _app.SignIn(policy, password);
            // Only the travel policy's dashboard offers the extension tile.
            Assert.Equal(travel, screen.Contains(T("dashboard_my_extend_title")));
            if (travel)
            {
                _app.Tap(T("dashboard_my_extend_title"));
                screen = _app.Tap(T("extend_your_coverage"));
                Assert.IsType<SubmitExtendView>(_app.Phone.TopPage);
                // The total-days value is on the line right after its label.
                Assert.Contains(T("total_days") + "\n90", screen);
                Assert.Contains("01/30/2027", screen);
                Assert.Contains("Pedro Rivas", screen);
            }
        }
    }
}
