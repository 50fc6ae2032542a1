/*
 * Checks medical cases, medical notifications, callback requests, preexisting conditions and
 * telemedicine through the shared AppFixture. Screens come back as text, and two helpers parse
 * them. Cards splits a case history into card bodies keyed by five-digit case number. Above finds
 * the control number printed just before a label, for forms whose labels sit under their inputs.
 * Tests that submit something read the record back from a Store section keyed by policy, then by
 * position or client code. Tests that stub Phone.FilePick reset it to null in a finally block so
 * later tests in the collection do not inherit the stub.
 */
using System.IO.Compression;
using System.Text.RegularExpressions;
using InsurerApi;
using Xamarin.Essentials;
using Xunit;

namespace ObteRio.Tests
{
    /// <summary>
    /// Medical cases (search, detail, letter, spreadsheet), medical notification, callback request
    /// and the telemedicine consults (list, detail, room, discharge note, new request).
    /// </summary>
    [Collection("app")]
    public class MedicalTests
    {
        /// <summary>
        /// The seeded case numbers, matched by substring against the exported worksheet XML to see
        /// which cases it contains.
        /// </summary>
        static readonly string[] SeedCases = { "24001", "24002", "24003", "24004" };
        readonly AppFixture _app;

        public MedicalTests(AppFixture app)
        {
            _app = app;
        }

        string T(string key) => _app.Translate(key);

        /// <summary>
        /// Signs in and opens the medical case search, returning the screen text; the defaults are
        /// the policy most tests use.
        /// </summary>
        string OpenMedicalCases(string policy = "1000001", string password = "secret1")
        {
            _app.SignIn(policy, password);
            return _app.Tap(T("dashboard_my_medical_cases_title"));
        }

        /// <summary>The cards of the history page, by case number.</summary>
        static Dictionary<string, string> Cards(string screen) =>
            Regex.Matches(screen, @"\n(\d{5})\n(.*?)(?=\n\d{5}\n|$)", RegexOptions.Singleline).ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);

        /// <summary>The number of the item just above a label (the form built in code labels below).</summary>
        int Above(string label)
        {
            // Cuts the screen just before the label's own line and takes the last "[n]" in front
            // of it. For example, "[4] entry\nEmail\n" gives 4 for "Email". If the label is
            // absent, IndexOf returns -1 and Substring throws.
            string screen = _app.Phone.Screen;
            return int.Parse(Regex.Matches(screen.Substring(0, screen.IndexOf("\n" + label + "\n", StringComparison.Ordinal)), @"\[(\d+)\]").Last().Groups[1].Value);
        }

        [Fact]
        public void SearchListsTheCasesOfTheStatusAndTheDetailOpensInAPopup()
        {
            OpenMedicalCases();
            Assert.IsType<MyMedicalCasesView>(_app.Phone.TopPage);
            _app.Pick(T("medical_case_status"), "In process");
            string screen = _app.Tap(T("label_search"));
            Assert.IsType<MedicalCasesHistoryView>(_app.Phone.TopPage);
            // Only the in-process cases remain, and comparing the keys also checks their order on
            // screen.
            Assert.Equal(new[] { "24001", "24003" }, Cards(screen).Keys);

            // The search icon of the first card opens that case's detail as a popup, which Back
            // closes.
            screen = _app.Tap("search.png");
            Assert.IsType<MedicalCaseDetailPopup>(_app.Phone.TopPopup);
            Assert.Contains("Acute appendicitis", screen);
            Assert.Contains("Hospital Metropolitano", screen);
            _app.Tap(T("back_button"));
            Assert.Null(_app.Phone.TopPopup);
        }

        [Theory]
        [InlineData("provider_name", "pick", "Hospital Metropolitano", "24001 24004")]
        [InlineData("medical_case_number", "type", "24002", "24002")]
        [InlineData("service_date_desde", "date", "2026-01-25", "24001 24002")]
        public void SearchFiltersByWhatWasChosen(string label, string command, string value, string expected)
        {
            OpenMedicalCases();
            // Each row sends one fixture command (pick, type or date) to the labelled control. The
            // expected keys are space-separated in screen order; for example, the date filter
            // leaves 24001 and 24002.
            _app.Run(command + " " + _app.Number(T(label)) + " " + value);
            Assert.Equal(expected.Split(' '), Cards(_app.Tap(T("label_search"))).Keys);
        }

        /// <summary>
        /// The letter shows for note types 1, 3 and 12 of a Latin American case with a letter
        /// type other than 0, served in Brazil through the policy country's network, or by a Latin
        /// American network.
        /// </summary>
        [Theory]
        [InlineData("1000001", "secret1", "24001", true)]
        [InlineData("1000001", "secret1", "24002", false)]
        [InlineData("1000001", "secret1", "24003", true)]
        [InlineData("1000001", "secret1", "24004", false)]
        [InlineData("7150001", "travel1", "71001", true)]
        public void LetterButtonShowsWhereTheCaseHasALetter(string policy, string password, string caseNumber, bool shown)
        {
            OpenMedicalCases(policy, password);
            // The indexer throws if the case is missing from the history. A card shows its letter
            // button as the "eob.png" icon.
            string card = Cards(_app.Tap(T("label_search")))[caseNumber];
            Assert.Equal(shown, card.Contains("eob.png"));
        }

        [Fact]
        public void LetterIsSharedAsThePdfOfTheCase()
        {
            OpenMedicalCases();
            _app.Tap(T("label_search"));
            _app.Tap("eob.png");
            _app.Answer(T("accept"));
            Assert.Contains("Shared: 24001_Carlos Andrade.pdf (application/pdf", _app.Output);
            // The shared letter is named from the case number and the insured's name. It must be a
            // real PDF, starting with "%PDF", that contains the guarantee heading.
            Assert.StartsWith("%PDF", _app.Shared("24001_Carlos Andrade.pdf"));
            Assert.Contains("Guarantee of payment", _app.Shared("24001_Carlos Andrade.pdf"));
        }

        [Fact]
        public void ExcelSharesTheSpreadsheetOfTheSearch()
        {
            OpenMedicalCases();
            _app.Pick(T("provider_name"), "Hospital Metropolitano");
            _app.Tap(T("label_Excel"));
            _app.Answer(T("accept"));
            Assert.Contains("Shared: MedicalCases.xlsx", _app.Output);
            // An xlsx file is a zip archive, so the first worksheet's XML is read raw from the
            // archive.
            using var xlsx = ZipFile.OpenRead(Path.Combine(_app.WorkFolder, "shared", "MedicalCases.xlsx"));
            string sheet = new StreamReader(xlsx.GetEntry("xl/worksheets/sheet1.xml").Open()).ReadToEnd();
            // Where keeps SeedCases order, so the result lists only the provider's cases, in seed
            // order.
            Assert.Equal(new[] { "24001", "24004" }, SeedCases.Where(sheet.Contains));
        }

        [Fact]
        public void MedicalNotificationSendsTheFormWithTheFileAndGoesBack()
        {
            string report = Path.Combine(_app.WorkFolder, "report.pdf");
            File.WriteAllText(report, "%PDF-1.4 report");
            OpenMedicalCases();
            _app.Tap(T("submit_a_medic_notification"));
            Assert.Contains("Carlos Andrade", _app.Phone.Screen);
            _app.Pick(T("patient"), "Maria Andrade");
            _app.Type(T("diagnostic"), "Fractured wrist");
            _app.Pick(T("country_of_service"), "Ecuador");
            // The stub answers every file pick with the report, and the picked file's name then
            // appears on the form.
            _app.Phone.FilePick = _ => Task.FromResult(new FileResult(report));
            try
            {
                Assert.Contains("report.pdf", _app.Tap("search.png"));
            }
            finally
            {
                _app.Phone.FilePick = null;
            }
            _app.Tap(T("send"));
            Assert.Equal(T("success_message"), _app.Phone.PendingAlert.Message);
            _app.Answer(T("accept"));
            Assert.IsType<MyMedicalCasesView>(_app.Phone.TopPage);
            // The first notification stored under the policy is the one this test sent, holding
            // the picked values and the file's name and size.
            var sent = Store.Section("medical_notifications")["1000001"][0];
            Assert.Equal("Maria Andrade", (string)sent["patient"]);
            Assert.Equal("Fractured wrist", (string)sent["diagnostic"]);
            Assert.Equal("Ecuador", (string)sent["country_of_service"]);
            Assert.Equal("report.pdf", (string)sent["file_1_name"]);
            Assert.Equal(15, (int)sent["file_1_size"]);
        }

        [Fact]
        public void FailedSendShowsTheServiceMessageAndStays()
        {
            OpenMedicalCases();
            _app.Tap(T("submit_a_medic_notification"));
            // Reloading the seed while the form is open makes the send fail with the service's
            // message.
            Store.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
            _app.Tap(T("send"));
            Assert.Equal(T("error_ocurred"), _app.Phone.PendingAlert.Title);
            Assert.Equal("Invalid or expired session token", _app.Phone.PendingAlert.Message);
            _app.Answer(T("accept"));
            // A failed send keeps the notification form open.
            Assert.IsType<MedicalNotificationView>(_app.Phone.TopPage);
        }

        [Fact]
        public void CallbackRequestSendsTheReasonAndTheCallDate()
        {
            _app.SignIn();
            _app.Tap(T("dashboard_contact_title"));
            string screen = _app.Tap(T("submit_a_callback_request"));
            Assert.IsType<CallBackFuncionalityView>(_app.Phone.TopPage);
            Assert.Contains("Laura Medina", screen);
            _app.Pick(T("patient"), "Lucia Andrade");
            _app.Pick(T("callback_reason"), T("claims"));
            _app.Type(T("description"), "Question about claim 24001");
            // The stored call date is checked only as a prefix, so anything after the date is
            // allowed.
            _app.Run("date " + _app.Number(T("call_date")) + " 2026-12-20");
            _app.Tap(T("send"));
            Assert.Equal(T("success_message"), _app.Phone.PendingAlert.Message);
            _app.Answer(T("accept"));
            Assert.IsType<ContactView>(_app.Phone.TopPage);
            var sent = Store.Section("callback_requests")["1000001"][0];
            Assert.Equal("Lucia Andrade", (string)sent["patient"]);
            Assert.Equal(T("claims"), (string)sent["callback_reason"]);
            Assert.StartsWith("12/20/2026", (string)sent["call_date"]);
        }

        [Fact]
        public void PreexistingConditionSendsThePatientAndTheFile()
        {
            string scan = Path.Combine(_app.WorkFolder, "scan.jpg");
            File.WriteAllBytes(scan, new byte[300]);
            _app.SignIn("7150001", "travel1");
            // The travel contact page's button for this page is hidden in its XAML: open it as that button does.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => new PageService().PushAsync(new PreexistingConditionView()));
            // An empty command is run so the pushed page is the top page before the patient is
            // picked.
            _app.Run("");
            _app.Pick(T("patient"), "Pedro Rivas");
            // The diagnosis and hospital are set directly on the view model bound to the page.
            var form = (PreexistingConditionViewModel)_app.Phone.TopPage.BindingContext;
            form.Diagnostic = "Asthma";
            form.HospitalClinic = "Clinica Sur";
            _app.Phone.FilePick = _ => Task.FromResult(new FileResult(scan));
            try
            {
                _app.Tap("search.png");
            }
            finally
            {
                _app.Phone.FilePick = null;
            }
            _app.Tap(T("send"));
            Assert.Equal(T("success"), _app.Phone.PendingAlert.Title);
            _app.Answer(T("accept"));
            var sent = Store.Section("preexisting_conditions")["7150001"][0];
            Assert.Equal("Pedro Rivas", (string)sent["patient"]);
            // The policy owner is filled from the policy, not from any pick on the form.
            Assert.Equal("Ana Rivas", (string)sent["policy_owner"]);
            Assert.Equal("scan.jpg", (string)sent["file_1_name"]);
            Assert.Equal(("Asthma", "Clinica Sur"), ((string)sent["diagnostic"], (string)sent["hospital_clinic"]));
            Assert.Equal(300, (int)sent["file_1_size"]);
        }

        [Fact]
        public void TelemedicineListsTheConsultsAndShowsRoomAndDischargeNote()
        {
            _app.SignIn();
            string screen = _app.Tap(T("telemedicine"));
            Assert.IsType<MyAppointmentView>(_app.Phone.TopPage);
            // The waiting consult is listed before the completed one.
            Assert.True(screen.IndexOf("Waiting for the doctor") < screen.IndexOf("Consultation completed"));

            // The first details button opens the waiting consult. Tapping its room link opens it
            // outside the app, and it has no discharge note.
            _app.Tap(T("view_details"));
            Assert.IsType<GeneralConsultView>(_app.Phone.TopPage);
            _app.Tap("https://meet.example.test/room/5002");
            Assert.Contains("Opening: https://meet.example.test/room/5002", _app.Output);
            Assert.DoesNotContain(T("discharge_note"), _app.Phone.Screen);

            _app.Run("back");
            // The last "[n] view details" on the list is the completed consult's button.
            int completed = int.Parse(Regex.Matches(_app.Phone.Screen, @"\[(\d+)\] " + T("view_details")).Last().Groups[1].Value);
            screen = _app.Run("tap " + completed);
            Assert.Contains("J02.9", screen);
            Assert.Contains("Red pharynx, no exudate.", screen);
            _app.Tap(T("discharge_note"));
            _app.Answer(T("accept"));
            Assert.Contains("Shared: DischargeNote.pdf", _app.Output);
            Assert.Contains("Diagnosis: J02.9", _app.Shared("DischargeNote.pdf"));
        }

        [Fact]
        public void ConsultWithoutIntakeDataRoomLinkOrSymptomsStillOpens()
        {
            _app.SignIn();
            // Drops the intake data and room link from one stored consult and empties the other's
            // symptoms, before the list is opened.
            var consults = Store.Section("galbetra_consults")["1000001"].AsArray();
            consults[1].AsObject().Remove("memIntakeData");
            consults[1]["vwr"] = null;
            consults[0]["memIntakeData"]["smptms"] = new System.Text.Json.Nodes.JsonArray();
            _app.Tap(T("telemedicine"));

            string screen = _app.Tap(T("view_details"));
            Assert.IsType<GeneralConsultView>(_app.Phone.TopPage);
            // Missing values render as empty labels on consecutive lines rather than breaking the
            // page.
            Assert.Contains(T("room_link") + ":\n" + T("room_id") + ":", screen);
            Assert.Contains(T("consult_reason") + ":\n" + T("symptoms") + ":\n", screen);

            _app.Run("back");
            int completed = int.Parse(Regex.Matches(_app.Phone.Screen, @"\[(\d+)\] " + T("view_details")).Last().Groups[1].Value);
            screen = _app.Run("tap " + completed);
            Assert.IsType<GeneralConsultView>(_app.Phone.TopPage);
            // The other consult keeps its reason, and its emptied symptoms render as nothing
            // before the allergies label.
            Assert.Contains("Sore throat and fever\n" + T("symptoms") + ":\n" + T("known_allergies"), screen);
        }

        /// <summary>
        /// A new request: the patient, the country's states, and the service's answer (st 1 is a
        /// refusal shown with its err text; the form stays until the service takes the request).
        /// </summary>
        [Fact]
        public void RequestAConsultForAMemberUntilTheServiceTakesIt()
        {
            _app.SignIn();
            _app.Tap(T("telemedicine"));
            _app.Tap(T("request_consult"));
            // The member is chosen from the action sheet by name, and the form opens with that
            // member's first name locked in the first entry.
            _app.Answer("Maria Andrade");
            Assert.IsType<AppointmentFormView>(_app.Phone.TopPage);
            Assert.Contains("[1] entry: Maria (disabled)", _app.Phone.Screen);

            _app.Run("type " + Above("Email") + " maria@example.com");
            _app.Run("type " + Above(T("street")) + " Ocean Drive 100");
            // The state list depends on the country: it lists Florida only once the United States
            // is picked.
            Assert.DoesNotContain("Florida", _app.Run("pick " + Above(T("country_residence")) + " Ecuador"));
            Assert.Contains("Florida", _app.Run("pick " + Above(T("country_residence")) + " United States"));
            _app.Run("pick " + Above("State") + " Florida");
            _app.Run("tap " + _app.Number(T("send")));
            // Sending without a phone number is refused with this message, and the form stays open
            // for another try.
            Assert.Equal(T("error_ocurred"), _app.Phone.PendingAlert.Title);
            Assert.Equal("The phone number is required", _app.Phone.PendingAlert.Message);
            _app.Answer(T("accept"));

            _app.Run("type " + Above(T("phone_number")) + " 3055550199");
            _app.Run("type " + Above(T("consult_reason")) + " Fever since yesterday");
            _app.Run("pick " + Above(T("symptoms")) + " Cough");
            _app.Run("tap " + _app.Number(T("send")));
            // An accepted request shows the payment success message and returns to the consult
            // list.
            Assert.Equal(T("success_message_pay"), _app.Phone.PendingAlert.Message);
            _app.Answer(T("accept"));
            Assert.IsType<MyAppointmentView>(_app.Phone.TopPage);

            var consult = Store.Section("galbetra_consults")["1000001"].AsArray().Last();
            Assert.Equal("Maria Andrade", (string)consult["ptNm"]);
            Assert.Equal("Cough", (string)consult["memIntakeData"]["smptms"][0]);
            // The address is stored per client code, with the state saved as its two-letter code.
            var place = Store.Section("galbetra_places")["1000001"]["C1002"];
            Assert.Equal("FL", (string)place["region_member"]);
            Assert.Equal("Ocean Drive 100", (string)place["direccion"]);

            // The policy's consults list the family member's consult once Telemedicine is opened again.
            _app.Run("back");
            // The new consult's creation date and status text appear as consecutive lines.
            Assert.Contains((string)consult["crDtIso"] + "\n" + (string)consult["stText"] + "\n", _app.Tap(T("telemedicine")));
        }
    }
}
