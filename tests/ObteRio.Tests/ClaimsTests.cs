using System.IO.Compression;
using System.Text.Json.Nodes;
using InsurerApi;
using Xamarin.Essentials;
using Xunit;

namespace ObteRio.Tests
{
    /// <summary>
    /// Claims overview, search, detail and export; submitting a claim; refund bank details; agent;
    /// contact.
    /// </summary>
    [Collection("app")]
    public class ClaimsTests : IDisposable
    {
        /// <summary>
        /// The one fixture of the collection, given by xUnit to every test instance; its phone and
        /// app stay alive from test to test.
        /// </summary>
        readonly AppFixture _app;
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own folder for the
        /// files it picks.
        /// </summary>
        readonly string _files = Directory.CreateTempSubdirectory("obterio-claims-").FullName;

        public ClaimsTests(AppFixture app)
        {
            _app = app;
        }

        public void Dispose()
        {
            // The phone outlives this test, so without this reset a later test's pick would still
            // answer with a path in the folder deleted on the next line.
            _app.Phone.FilePick = null;
            Directory.Delete(_files, true);
        }

        string T(string key) => _app.Translate(key);

        /// <summary>
        /// A set of whole lines, so a test can check that a label stands on a line of its own; a
        /// label that only appears inside a longer line does not count.
        /// </summary>
        static HashSet<string> Lines(string screen) => screen.Split('\n').ToHashSet();

        /// <summary>
        /// The policy's current claims in the API store, read live, so a test sees what the app has
        /// just sent.
        /// </summary>
        JsonArray Claims(string policy = "1000001") => (JsonArray)Store.Of("claims", policy);

        /// <summary>Answers the next file picks with a new file of that size.</summary>
        string PickFileOf(int size)
        {
            // The size is in the name, so the screen and the store can be checked for
            // "bill-2000.pdf" and so on; the content is only zero bytes.
            string path = Path.Combine(_files, "bill-" + size + ".pdf");
            File.WriteAllBytes(path, new byte[size]);
            // Every pick from now on returns this same path, until Dispose or another PickFileOf
            // replaces it.
            _app.Phone.FilePick = _ => Task.FromResult<FileResult>(new FileResult(path));
            return path;
        }

        /// <summary>
        /// Starts from the seed data, because SignIn begins with a fresh start.
        /// </summary>
        string OpenClaims(string policy = "1000001", string password = "secret1")
        {
            _app.SignIn(policy, password);
            return _app.Tap(T("dashboard_my_claim_title"));
        }

        string OpenForm(string policy = "1000001", string password = "secret1")
        {
            OpenClaims(policy, password);
            // The form is reached from the claims overview, so the back stack holds the overview
            // below it.
            return _app.Tap(T("submit_a_claim"));
        }

        [Fact]
        public void OverviewShowsThePolicyAndOpensTheDeductibleTheSearchAndTheForm()
        {
            string screen = OpenClaims();
            Assert.IsType<ClaimView>(_app.Phone.TopPage);
            Assert.Contains("01/15/2024\n" + T("plan") + "\nGLOBAL HEALTH PREMIER", screen);
            Assert.Contains(T("deducible_in_usa") + "\n$ 1000\n" + T("deducible_out_usa") + "\n$ 500", screen);

            // Each button is tapped on the overview, and back returns there before the next one.
            _app.Tap(T("acumulado"));
            Assert.IsType<DeductibleView>(_app.Phone.TopPage);
            _app.Run("back");
            _app.Tap(T("detalle_reclamos"));
            Assert.IsType<ClaimDetailView>(_app.Phone.TopPage);
            _app.Run("back");
            _app.Tap(T("submit_a_claim"));
            Assert.IsType<SubmitClaimView>(_app.Phone.TopPage);
        }

        [Fact]
        public void SearchListsTheMatchingClaimsAndACardOpensItsDetail()
        {
            OpenClaims();
            _app.Tap(T("detalle_reclamos"));
            // Only pending claims: of the seeded claims R1000001-002 is expected and R1000001-001
            // is not.
            _app.Pick(T("estado_busqueda"), T("pendiente_search"));
            string screen = _app.Tap(T("label_search"));
            Assert.IsType<ClaimHistoryView>(_app.Phone.TopPage);
            Assert.Contains("R1000001-002", screen);
            Assert.DoesNotContain("R1000001-001", screen);

            screen = _app.Tap(T("view_detail_claim"));
            Assert.IsType<ClaimDetailPopup>(_app.Phone.TopPopup);
            Assert.Contains(T("status_pendiente") + "\nMissing medical report", screen);
            Assert.Contains(T("numfact_busqueda") + "\nF-10877", screen);
            // The detail of this pending claim must not show the label for a not-eligible code.
            Assert.DoesNotContain(T("code_notineligible"), screen);
            _app.Tap(T("back_button"));
            Assert.Null(_app.Phone.TopPopup);
        }

        /// <summary>
        /// Expected holds the suffixes of the claims that must be listed, and empty means none. For
        /// "F-10" it is "001 002": R1000001-001 and -002 are shown and -003 is not.
        /// </summary>
        [Theory]
        [InlineData("service_date_desde", "2026-06-01", "002 003")]
        [InlineData("numfact_busqueda", "F-10", "001 002")]
        [InlineData("provider_name", "clinica", "002")]
        [InlineData("claim_number", "R1000001-003", "003")]
        [InlineData("claim_number", "R9", "")]
        public void SearchFilters(string field, string value, string expected)
        {
            OpenClaims();
            _app.Tap(T("detalle_reclamos"));
            // A date field is set with the phone's date command, not by typing.
            if (field == "service_date_desde")
                _app.Run("date " + _app.Number(T(field)) + " " + value);
            else
                _app.Type(T(field), value);
            string screen = _app.Tap(T("label_search"));
            foreach (string claim in new[] { "001", "002", "003" })
            {
                // Each of the three suffixes is checked both ways, so a claim that is listed but
                // not expected fails as well.
                Assert.Equal(expected.Contains(claim), screen.Contains("R1000001-" + claim));
            }
            // The no-data message must show exactly when nothing is expected.
            Assert.Equal(expected == "", screen.Contains(T("no_datos")));
        }

        [Fact]
        public void ExcelSharesTheClaimsOfTheSearchAsASpreadsheet()
        {
            OpenClaims();
            _app.Tap(T("detalle_reclamos"));
            _app.Pick(T("estado_busqueda"), T("aprobado_search"));
            string shared = Path.Combine(_app.WorkFolder, "shared", "Claims.xlsx");
            // An old export is removed first, so the file opened below is the one this tap wrote;
            // if nothing is written, OpenRead throws and the test fails.
            if (File.Exists(shared))
                File.Delete(shared);
            _app.Tap(T("label_Excel"));

            using ZipArchive workbook = ZipFile.OpenRead(shared);
            // An xlsx file is a zip archive; the first sheet's XML holds the cell text, so the
            // claim numbers can be searched in it.
            string sheet = new StreamReader(workbook.GetEntry("xl/worksheets/sheet1.xml").Open()).ReadToEnd();
            Assert.Contains("R1000001-001", sheet);
            Assert.DoesNotContain("R1000001-002", sheet);
        }

        [Fact]
        public void SubmittedClaimIsStoredAndAppearsInTheSearch()
        {
            OpenForm();
            // The pick is set up before search.png, the attach button, is tapped, so that the
            // tap's pick gets this file.
            PickFileOf(2000);
            _app.Tap("search.png");
            _app.Pick(T("claimant"), "Maria Andrade");
            _app.Pick(T("currency"), "Euro");
            _app.Type(T("description"), "Hospital stay");
            _app.Tap(T("send"));
            Assert.Equal(T("success_message"), _app.Phone.PendingAlert.Message);
            _app.Answer(T("accept"));
            Assert.IsType<ClaimView>(_app.Phone.TopPage);

            // The new claim is the last in the store's list.
            JsonNode claim = Claims().Last();
            Assert.Equal("Maria Andrade", (string)claim["client_name"]);
            Assert.Equal("EUR", (string)claim["otra_moneda"]);
            Assert.Equal("Hospital stay", (string)claim["description"]);
            Assert.Equal("bill-2000.pdf", (string)claim["adjuntos"][0]["name"]);
            Assert.Equal(2000, (int)claim["adjuntos"][0]["size"]);

            _app.Tap(T("detalle_reclamos"));
            Assert.Contains((string)claim["numero_reclamo"], _app.Tap(T("label_search")));
        }

        [Theory]
        [InlineData(3 * 1024 * 1024, true)]
        [InlineData(3 * 1024 * 1024 + 1, false)]
        public void AttachmentsUpToThreeMegabytesAreTaken(int size, bool taken)
        {
            OpenForm();
            PickFileOf(size);
            string screen = _app.Tap("search.png");
            Assert.Equal(taken, screen.Contains("bill-" + size + ".pdf"));
            Assert.Equal(taken ? null : T("error_size_file"), _app.Phone.PendingAlert?.Message);
        }

        [Fact]
        public void SendWithoutAFileAsksForOneAndSendsNothing()
        {
            OpenForm();
            _app.Tap(T("send"));
            Assert.Equal(T("file_claim"), _app.Phone.PendingAlert.Message);
            _app.Answer(T("accept"));
            Assert.IsType<SubmitClaimView>(_app.Phone.TopPage);
            // The seed holds three claims, so no claim was sent.
            Assert.Equal(3, Claims().Count);
        }

        [Fact]
        public void FailedSendShowsTheServiceMessageAndKeepsTheForm()
        {
            OpenForm();
            PickFileOf(100);
            _app.Tap("search.png");
            // The seed is loaded again between attaching and sending; the test expects the API
            // then to turn the app's session down with "Invalid or expired session token".
            Store.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
            _app.Tap(T("send"));
            Assert.Equal(T("error_ocurred"), _app.Phone.PendingAlert.Title);
            Assert.Equal("Invalid or expired session token", _app.Phone.PendingAlert.Message);
            string screen = _app.Answer(T("accept"));
            Assert.IsType<SubmitClaimView>(_app.Phone.TopPage);
            // The form keeps its attachment after the failed send.
            Assert.Contains("bill-100.pdf", screen);
            Assert.Equal(3, Claims().Count);
        }

        [Theory]
        [InlineData("1000001", "secret1", false)]
        [InlineData("7150001", "travel1", true)]
        public void TravelPoliciesGetTheTravelFields(string policy, string password, bool travel)
        {
            // OpenForm returns the form's screen, split into whole lines for the label checks
            // below.
            HashSet<string> lines = Lines(OpenForm(policy, password));
            foreach (string key in new[] { "policy_data_agent_name", "agency_name", "currency", "description" })
                Assert.Equal(!travel, lines.Contains(T(key)));
            foreach (string key in new[] { "reason_claim", "departure_date", "amount_claim", "contact_information" })
                Assert.Equal(travel, lines.Contains(T(key)));
        }

        [Fact]
        public void AchDetailsAreSavedAndShownAsTheDetailsOnFile()
        {
            OpenForm();
            _app.Tap(T("bank_info_title"));
            string screen = _app.Tap(T("bank_info_ach"));
            Assert.IsType<BankAchView>(_app.Phone.TopPage);
            Assert.Contains("Banco del Pacifico", screen);

            _app.Type(T("bank_name"), "Banco Pichincha");
            _app.Type(T("route_numb"), "021000021");
            _app.Type(T("account_numb"), "998877");
            _app.Type(T("account_name"), "Carlos Andrade");
            _app.Pick(T("account_type"), T("savings"));
            _app.Type(T("ReferenceCh"), "Refunds");
            // The ACH page takes a file as well, through the same attach button.
            PickFileOf(500);
            _app.Tap("search.png");
            _app.Tap(T("label_guardar"));
            Assert.Equal(T("success"), _app.Phone.PendingAlert.Title);
            _app.Answer(T("accept"));
            Assert.IsType<BankInfoView>(_app.Phone.TopPage);

            JsonNode stored = Store.Of("bank_information", "1000001");
            Assert.Equal("ACH", (string)stored["tipo_pago"]);
            Assert.Equal("021000021", (string)stored["numero_ruta"]);
            // The picker shows the translated label, but the store keeps "savings".
            Assert.Equal("savings", (string)stored["tipo_cuenta"]);
            Assert.Equal("bill-500.pdf", (string)stored["adjunto"]);
            // Opening the ACH page again shows the saved bank, taken from the stored details.
            Assert.Contains("Banco Pichincha", _app.Tap(T("bank_info_ach")));
        }

        [Theory]
        [InlineData("bank_info_ch", typeof(BankChView), "CH")]
        [InlineData("bank_info_wt", typeof(BankWtView), "WT")]
        [InlineData("bank_info_pp", typeof(BankPpView), "PP")]
        [InlineData("bank_info_na", typeof(BankNaView), "N/A")]
        public void EachRefundMethodSavesItsType(string button, Type page, string type)
        {
            OpenForm();
            _app.Tap(T("bank_info_title"));
            _app.Tap(T(button));
            Assert.IsType(page, _app.Phone.TopPage);
            // It saves without filling any field; only the stored payment type is checked.
            _app.Tap(T("label_guardar"));
            _app.Answer(T("accept"));
            Assert.Equal(type, (string)Store.Of("bank_information", "1000001")["tipo_pago"]);
        }

        /// <summary>
        /// The second policy expects " - " in place of a website address, and each case names one
        /// e-mail that must show and one that must not.
        /// </summary>
        [Theory]
        [InlineData("1000001", "secret1", "laura.medina@andes-brokers.example", "billing@andes-brokers.example", "https://andes-brokers.example")]
        [InlineData("7150001", "travel1", "ofertas@viajes-seguros.example", "jorge.salas@viajes-seguros.example", " - ")]
        public void AgentPageShowsTheAgentAgencyEmailsAndWebsite(string policy, string password, string shown, string hidden, string website)
        {
            _app.SignIn(policy, password);
            string screen = _app.Tap(T("dashboard_my_agent_title"));
            Assert.IsType<AgentView>(_app.Phone.TopPage);
            JsonNode agents = Store.Of("agents", policy);
            Assert.Contains(T("policy_data_agent_name") + "\n" + agents["agent"]["nombre"], screen);
            Assert.Contains(T("agency_name") + "\n" + agents["agency"]["nombre"], screen);
            Assert.Contains(shown, screen);
            Assert.DoesNotContain(hidden, screen);
            // The trailing newline makes the website line match exactly, not only begin with the
            // value.
            Assert.Contains(T("website") + "\n" + website + "\n", screen);
        }

        [Fact]
        public void ContactDialsWritesSendsACommentAndOpensTheCallback()
        {
            _app.SignIn();
            _app.Tap(T("dashboard_contact_title"));
            Assert.IsType<ContactView>(_app.Phone.TopPage);
            _app.Tap(T("claims_email"));
            _app.Tap(T("main_phone_number_one"));
            Assert.Contains("Opening: mailto:" + T("claims_email") + "\n", _app.Output);
            Assert.Contains("Opening: tel:" + T("main_phone_number_one").Replace(" ", "") + "\n", _app.Output);

            // The outbox count is taken first, so the check below counts only the mail this
            // comment sends.
            int mails = Store.Outbox.Count;
            Assert.Contains("--- Popup", _app.Tap(T("suggest_and_comments")));
            Assert.DoesNotContain("--- Popup", _app.Tap(T("cancel")));
            string screen = _app.Tap(T("suggest_and_comments"));
            // Accept stays disabled until a message is typed.
            Assert.Contains(T("accept") + " (disabled)", screen);
            _app.Type(T("your_message"), "Great service");
            _app.Tap(T("accept"));
            // Accepting closes the popup before the success alert is shown.
            Assert.Null(_app.Phone.TopPopup);
            Assert.Equal(T("success_message"), _app.Phone.PendingAlert.Message);
            Assert.Equal(mails + 1, Store.Outbox.Count);
            Assert.Contains("Great service", Store.Outbox.Last());
            // The comment is stored as the policy's first comment, so the seed holds none for it.
            Assert.Equal("Great service", (string)Store.Of("comments", "1000001")[0]["comment"]);
            _app.Answer(T("accept"));
            _app.Tap(T("submit_a_callback_request"));
            Assert.IsType<CallBackFuncionalityView>(_app.Phone.TopPage);
        }

        [Fact]
        public void TravelContactOpensTheCommentTheMedicalNotificationAndTheTravelClaimForm()
        {
            _app.SignIn("7150001", "travel1");
            string screen = _app.Tap(T("dashboard_contact_title"));
            Assert.IsType<ContactTravelView>(_app.Phone.TopPage);
            _app.Tap(T("travelvip_email"));
            Assert.Contains("Opening: mailto:" + T("travelvip_email") + "\n", _app.Output);
            Assert.Contains("--- Popup", _app.Tap(T("suggest_and_comments")));
            // Back leaves the comment popup and returns to the travel contact page.
            _app.Run("back");
            _app.Tap(T("submit_a_medic_notification"));
            Assert.IsType<MedicalNotificationView>(_app.Phone.TopPage);
            _app.Run("back");
            // The travel claim form shows its travel fields, departure date among them.
            Assert.Contains(T("departure_date"), _app.Tap(T("submit_a_claim")));
            Assert.IsType<SubmitClaimView>(_app.Phone.TopPage);
        }
    }
}
