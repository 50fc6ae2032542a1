/*
 * Drives the app through the shared AppFixture to check the billing, premium, payment,
 * payment-history and renewal screens of policy 1000001 from end to end. Each test signs in, moves
 * through the screens by their translated labels, and then checks both the rendered screen text
 * and what the Store recorded. The helpers build on one another. Menu signs in and can edit Store
 * data and restart, Premium opens the premium page from there, and PaymentForm goes on to a card
 * or e-check form. The fixture instance is shared by every class in the "app" collection, so
 * per-test switches are reset in the constructor.
 */
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using InsurerApi;
using InsurerApi.Endpoints;
using Xamarin.Essentials;
using Xunit;

namespace ObteRio.Tests
{
    /// <summary>
    /// Invoices, premium, paying the balance by card or e-check, payment history, premium detail
    /// and renewal, from the menu of policy 1000001.
    /// </summary>
    [Collection("app")]
    public class PaymentsTests
    {
        readonly AppFixture _app;

        /// <summary>
        /// xUnit builds a new instance for each test. Resetting the Payments.Approve switch here
        /// means a test that never sets it gets a declined payment, and resetting FilePick clears
        /// any picker stub left by an earlier test.
        /// </summary>
        public PaymentsTests(AppFixture app)
        {
            _app = app;
            Payments.Approve = false;
            _app.Phone.FilePick = null;
        }

        /// <summary>
        /// Turns a translation key into the text the app shows, so controls and messages are found
        /// by their visible label.
        /// </summary>
        string T(string key) => _app.Translate(key);

        /// <summary>
        /// The tests assign properties on this object in place, with no Store.Set call, and expect
        /// the next session load to show the change.
        /// </summary>
        static JsonObject Policy => Store.Policy("1000001");

        /// <summary>
        /// Tests read this section to check stored results. For amount_balance and renewals they
        /// write a changed copy back with Store.Set, and a section with no records reads as null,
        /// as the e-check test checks for payments.
        /// </summary>
        static JsonNode Stored(string section) => Store.Of(section, "1000001");

        /// <summary>Signs in; change, when given, edits the API's data before the session loads again.</summary>
        string Menu(Action change = null)
        {
            _app.SignIn();
            // The sign-in has to come first: it saves the token that Restart uses to load the
            // session again, so the changed data shows without signing in a second time.
            if (change == null)
            {
                return _app.Phone.Screen;
            }
            change();
            return _app.Restart();
        }

        string Premium(Action change = null)
        {
            Menu(change);
            return _app.Tap(T("dashboard_my_premium_title"));
        }

        /// <summary>From the premium page to the card or e-check form, with an amount and an e-mail.</summary>
        string PaymentForm(string method, string amount = "420")
        {
            Premium();
            _app.Tap(T("online_payments"));
            _app.Type(T("amount_pay"), amount);
            _app.Type(T("holder_email"), "carlos.andrade@example.com");
            _app.Pick(T("method_payment"), T(method));
            return _app.Tap(T(method == "pay_credit_card" ? "payment_new_card" : "payment_electronic_check"));
        }

        /// <summary>Taps the history's page button with that number.</summary>
        string TapPage(int page) => _app.Run("tap " + Regex.Match(_app.Phone.Screen, @"\[(\d+)\] " + page + "(\n|$)").Groups[1].Value);

        /// <summary>
        /// The card ends in 1111, which the approved-payment test expects as card_last_digits. The
        /// expiry 1228 is typed as bare digits into the field shown as MM/YY.
        /// </summary>
        void FillCard()
        {
            _app.Type("xxxx xxxx xxxx xxxx", "4111111111111111");
            _app.Type("MM/YY", "1228");
            _app.Type(T("cvc"), "123");
            _app.Type(T("cardholder_name"), "Carlos");
            _app.Type(T("cardholder_lastname"), "Andrade");
        }

        [Fact]
        public void InvoicesAreGroupedByYearAndATappedOneIsSharedAsPdf()
        {
            // Only the latest year's invoices are listed at first; tapping the year 2025 shows
            // that year's invoices as well.
            Menu();
            string screen = _app.Tap(T("dashboard_my_billing_title"));
            Assert.IsType<BillingView>(_app.Phone.TopPage);
            Assert.Contains("001-001-0004250", screen);
            Assert.DoesNotContain("001-001-0003107", screen);
            screen = _app.Tap("2025");
            Assert.Contains("001-001-0003107", screen);
            Assert.Contains("001-001-0002961", screen);

            _app.Tap("001-001-0003107");
            _app.Answer(T("accept"));
            // Shared returns the content of the file the app handed to the share sheet under that
            // name.
            string pdf = _app.Shared("001-001-0003107.pdf");
            Assert.StartsWith("%PDF", pdf);
            Assert.Contains("Invoice 001-001-0003107", pdf);

            // A share that fails (the shared folder cannot be made) shows its error and frees the page.
            string shared = Path.Combine(_app.WorkFolder, "shared");
            // A plain file now sits where the shared folder should be, so making the folder fails.
            // The real folder is moved aside and then restored in finally, so that later tests can
            // still share files.
            Directory.Move(shared, shared + ".kept");
            File.WriteAllText(shared, "");
            try
            {
                _app.Tap("001-001-0002961");
                _app.Answer(T("accept"));
                Assert.Equal(T("error_ocurred"), _app.Phone.PendingAlert.Title);
                _app.Answer(T("accept"));
                // After the error, the page must no longer be busy, or it would not take further
                // taps.
                Assert.False(_app.Phone.TopPage.IsBusy);
            }
            finally
            {
                File.Delete(shared);
                Directory.Move(shared + ".kept", shared);
            }
        }

        [Fact]
        public void PremiumShowsThePolicysPremiumWithItsThreeButtons()
        {
            string screen = Premium();
            Assert.IsType<PremiumView>(_app.Phone.TopPage);
            // The annual figure $ 5,040.00 is 12 times the monthly $ 420.00 of the seeded family
            // plan.
            foreach (string text in new[] { "GLOBAL HEALTH PREMIER", T("family"), T("monthly"), "$ 420.00", T("active"), "$ 5,040.00", T("notify_renew"),
                T("online_payments"), T("check_payment_history"), T("current_premium_detail") })
            {
                Assert.Contains(text, screen);
            }
        }

        [Theory]
        [InlineData("741", "Ecuador", "True", "", 1, "active", true, true, null)]
        [InlineData("741", "Ecuador", "False", "", 2, "approved", false, true, null)]
        [InlineData("741", "Ecuador", "True", "CG", 3, "renewal", true, false, null)]
        [InlineData("741", "BAHAMAS", "True", "", 1, "active", false, true, "notify_bahamas_gl")]
        [InlineData("847", "BAHAMAS", "True", "", 1, "active", false, true, "notify_bahamas")]
        [InlineData("911", "Ecuador", "True", "", 1, "active", false, true, null)]
        [InlineData("780", "Ecuador", "True", "", 1, "active", false, false, null)]
        public void PremiumButtonsAndNoticesFollowCompanyAndStatus(string company, string country, string canPay, string group, int status,
            string statusKey, bool pay, bool history, string notice)
        {
            string screen = Premium(() =>
            {
                Policy["compania"] = company;
                Policy["pais_poliza"] = country;
                Policy["can_pay"] = canPay;
                Policy["tipo_grupo"] = group;
                Policy["bill_status"] = status;
            });
            Assert.Contains(T(statusKey), screen);
            Assert.Equal(pay, screen.Contains(T("online_payments")));
            Assert.Equal(history, screen.Contains(T("check_payment_history")));
            Assert.Equal(history, screen.Contains(T("current_premium_detail")));
            // The trailing newline means notify_bahamas counts only as a whole line, not as the
            // start of a longer line.
            Assert.Equal(notice == "notify_bahamas", screen.Contains(T("notify_bahamas") + "\n"));
            Assert.Equal(notice == "notify_bahamas_gl", screen.Contains(T("notify_bahamas_gl")));
        }

        [Theory]
        [InlineData(1, "0", "0", "2024-01-15", "$ 420.00")]
        [InlineData(1, "0", "380.00", "2024-01-15", "$ 380.00")]
        [InlineData(1, "0", "0", "2024-12-15", "$ 495.00")]
        [InlineData(12, "0", "0", "2024-01-15", "$ 4,800.00")]
        [InlineData(12, "0.10", "4320.00", "2024-12-15", "$ 4,395.00")]
        public void CurrentPremiumTakesTheDiscountAndTheFeeInThePaidToMonth(int billMode, string percent, string discount, string effective, string premium)
        {
            string screen = Premium(() =>
            {
                Policy["bill_mode"] = billMode;
                Policy["discount_percent"] = percent;
                // The discount amount goes into the field that matches the bill mode, monthly (1)
                // or annual (12).
                Policy[billMode == 1 ? "discount_monthly" : "discount_annual"] = discount;
                Policy["effective_date"] = effective;
            });
            Assert.Contains(premium, screen);
            screen = _app.Tap(T("online_payments"));
            Assert.Contains(T("current_premium") + "\n" + premium, screen);
            // The open-balance line on the payment form is expected to stay the same in every row,
            // whatever premium is shown.
            Assert.Contains("$ 420.00 - " + T("monthly") + " #12", screen);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void PaymentFormOpensWithoutAnOpenBalanceOrItsAmount(bool rowWithoutAmount)
        {
            Premium(() =>
            {
                // Either the balance has no rows at all, or its first row has no amountBalance
                // field.
                var balance = Stored("amount_balance").AsObject();
                if (rowWithoutAmount)
                    balance["data"][0].AsObject().Remove("amountBalance");
                else
                    balance["data"] = new JsonArray();
                Store.Set("amount_balance", "1000001", balance);
            });
            string screen = _app.Tap(T("online_payments"));
            Assert.IsType<PaymentDetailsView>(_app.Phone.TopPage);
            // A row without an amount shows $ 0.00 with nothing between the dash and #12. With no
            // rows, the line is missing but the form still opens.
            Assert.Equal(rowWithoutAmount, screen.Contains("$ 0.00 -  #12"));
        }

        [Theory]
        [InlineData("data2", 741, "notify_have_modification")]
        [InlineData("data2", 5, "notify_have_modification_global")]
        [InlineData("data3", 741, "notify_have_credit")]
        [InlineData("data3", 5, "notify_have_credit_global")]
        public void PendingModificationOrCreditHidesThePayment(string list, int issuer, string notice)
        {
            Premium(() =>
            {
                var balance = Stored("amount_balance").AsObject();
                balance[list] = new JsonArray(new JsonObject { ["id"] = 9, ["policyId.issuerId.id"] = issuer, ["polPolicyId.issuerId.id"] = issuer });
                Store.Set("amount_balance", "1000001", balance);
            });
            string screen = _app.Tap(T("online_payments"));
            Assert.Contains(T(notice) + "\n", screen);
            // While such an entry is pending, the amount and method fields are not shown, so no
            // payment can be started.
            Assert.DoesNotContain(T("amount_pay"), screen);
            Assert.DoesNotContain(T("method_payment"), screen);
        }

        [Fact]
        public void DeclinedCardPaymentShowsTheServicesMessage()
        {
            PaymentForm("pay_credit_card");
            FillCard();
            _app.Tap(T("send_payment"));
            Assert.Equal("Not paid: the payment was declined by the card issuer.", _app.Phone.PendingAlert.Message);
            // Because Approve stays false, the payment is stored as declined and the balance stays
            // at the seeded 420.00.
            Assert.Equal("declined", (string)Stored("payments")[0]["status"]);
            Assert.Equal("420.00", (string)Stored("amount_balance")["data"][0]["amountBalance"]);
        }

        [Fact]
        public void ApprovedCardPaymentLowersTheBalanceAndJoinsTheHistory()
        {
            PaymentForm("pay_credit_card", "120.50");
            FillCard();
            Payments.Approve = true;
            _app.Tap(T("send_payment"));
            Assert.Equal(T("success_message_pay"), _app.Phone.PendingAlert.Message);
            _app.Answer(T("accept"));
            // Accepting the success alert leaves the user on the payment form rather than sending
            // them back.
            Assert.IsType<PaymentDetailsView>(_app.Phone.TopPage);

            JsonNode payment = Stored("payments")[0];
            Assert.Equal(("approved", "cc", "120.50", "1111"), ((string)payment["status"], (string)payment["payment_method"], (string)payment["amount_pay"], (string)payment["card_last_digits"]));
            // The balance drops by the paid amount: 420.00 − 120.50 = 299.50.
            Assert.Equal("299.50", (string)Stored("amount_balance")["data"][0]["amountBalance"]);
            // History periods are stored under "start|end" date keys, and the approved payment
            // ends up in the current period's list.
            Assert.Equal(12, Stored("payment_history")["2026-01-15|2027-01-14"].AsArray().Count);
        }

        [Fact]
        public void ElectronicCheckNeedsMatchingNumbersAndSendsTheAccountAndDocument()
        {
            string document = Path.Combine(_app.Phone.WorkFolder, "statement.pdf");
            File.WriteAllText(document, "%PDF-1.4");
            // The file picker is stubbed to return a PDF written beforehand, and tapping
            // search.png triggers it.
            _app.Phone.FilePick = _ => Task.FromResult<FileResult>(new FileResult(document));
            PaymentForm("pay_electronic_check", "100");
            _app.Type(T("bank_name_ch"), "Banco Andino");
            _app.Type(T("route_numb_ch"), "021000021");
            // The confirmation routing number differs from the first in its last digit, so sending
            // is refused before anything is stored.
            _app.Type(T("route_numb_confirm_ch"), "021000022");
            _app.Type(T("account_numb_ch"), "123456789");
            _app.Type(T("account_numb_confirm_ch"), "123456789");
            _app.Type(T("account_name_ch"), "Carlos Andrade");
            _app.Pick(T("account_holder_type_ch"), T("personal"));
            _app.Pick(T("account_type_ch"), T("savings"));
            _app.Tap("search.png");
            _app.Tap(T("send_payment"));
            Assert.Equal(T("msjconfirmrutaerror"), _app.Phone.PendingAlert.Message);
            Assert.Null(Stored("payments"));

            _app.Answer(T("accept"));
            // Only the confirmation field is corrected. The other fields and the chosen document
            // stay in place for the second send.
            _app.Type(T("route_numb_confirm_ch"), "021000021");
            Payments.Approve = true;
            _app.Tap(T("send_payment"));
            Assert.Equal(T("success_message_pay"), _app.Phone.PendingAlert.Message);
            JsonNode payment = Stored("payments")[0];
            // account_last_digits holds the last four digits of 123456789, which is 6789, and
            // file_name is the picked file's name without its folder.
            Assert.Equal(("ec", "Banco Andino", "6789", "statement.pdf"),
                ((string)payment["payment_method"], (string)payment["bank_name"], (string)payment["account_last_digits"], (string)payment["file_name"]));
        }

        [Fact]
        public void HistoryShowsAPeriodsPaymentsTenAPage()
        {
            Premium();
            _app.Tap(T("check_payment_history"));
            // Periods are picked by their MM/dd/yyyy labels. TX261115001 is on the first page and
            // TX260115011 on the second, so ten rows fit on a page.
            string screen = _app.Pick(T("select_period"), "01/15/2026 - 01/14/2027");
            Assert.Contains("TX261115001", screen);
            Assert.DoesNotContain("TX260115011", screen);
            screen = TapPage(2);
            Assert.Contains("TX260115011", screen);
            Assert.DoesNotContain("TX261115001", screen);
            Assert.DoesNotContain("01/15/2024 - 01/14/2025", screen);
        }

        [Theory]
        [InlineData(10, 0)]
        [InlineData(11, 2)]
        [InlineData(80, 8)]
        public void HistoryHasAPageButtonForEveryTenPayments(int payments, int buttons)
        {
            Premium(() =>
            {
                var history = Stored("payment_history").AsObject();
                history["2025-01-15|2026-01-14"] = new JsonArray(Enumerable.Range(1, payments)
                    .Select(n => (JsonNode)new JsonObject { ["total_amount"] = "1.00", ["transaction_id"] = "TX" + n }).ToArray());
                Store.Set("payment_history", "1000001", history);
            });
            _app.Tap(T("check_payment_history"));
            string screen = _app.Pick(T("select_period"), "01/15/2025 - 01/14/2026");
            // Counts lines of the form "[id] n", whether enabled or marked "(disabled)".
            Assert.Equal(buttons, Regex.Matches(screen, @"\[\d+\] \d+( \(disabled\))?(\n|$)").Count);
            if (buttons > 0)
            {
                screen = TapPage(buttons);
                // The last page starts with payment (buttons − 1) × 10 + 1, so TX11 for 11
                // payments and TX71 for 80. The newline makes only the whole id match.
                Assert.Contains("TX" + ((buttons - 1) * 10 + 1) + "\n", screen);
            }
        }

        [Fact]
        public void CurrentPremiumDetailListsTheComponentsByMemberAndTheTotal()
        {
            Premium();
            string screen = _app.Tap(T("current_premium_detail"));
            Assert.IsType<CurrentPremiumDetailView>(_app.Phone.TopPage);
            Assert.Contains("Maria Andrade\n$ 150.00", screen);
            // The detail lists each member's share, with Maria Andrade at $ 150.00, and ends with
            // the policy total of $ 420.00.
            Assert.Contains(T("Total") + "\n$ 420.00", screen);
        }

        [Fact]
        public void RenewalTransferIsAcceptedItsFormSharedAndTheRenewalPaid()
        {
            Menu();
            string screen = _app.Tap(T("dashboard_renewal_information_title"));
            Assert.IsType<RenewalView>(_app.Phone.TopPage);
            Assert.Contains("$ 441.00", screen);

            // The acceptance form is shared as a PDF after the confirmation alert.
            _app.Tap(T("transfer_application_acceptance"));
            _app.Answer(T("accept"));
            Assert.Contains("Document: aceptacion_solicitud_transferencia", _app.Shared("Transfer application acceptance.pdf"));

            // The transfer button stays disabled until the "[ ]" checkbox is ticked.
            Assert.Contains("(disabled)", _app.Phone.Screen.Split('\n').Single(line => line.Contains(T("button_transfer_vgii"))));
            _app.Tap("[ ]");
            _app.Tap(T("button_transfer_vgii"));
            Assert.Equal(T("success_message_operation"), _app.Phone.PendingAlert.Message);
            screen = _app.Answer(T("accept"));
            Assert.DoesNotContain(T("button_transfer_vgii"), screen);
            // Once the transfer is accepted, the renewal is stored as active, the button is gone,
            // and a mail goes to the holder's address.
            Assert.Equal("SI", (string)Stored("renewals")["renovacion_activa"]);
            Assert.Contains("To: carlos.andrade@example.com", Store.Outbox.Last());

            screen = _app.Tap(T("payment_vgii"));
            Assert.IsType<PaymentDetailsViewRenew>(_app.Phone.TopPage);
            // The renewal payment form shows its own amount with # 1, not the policy's current
            // balance.
            Assert.Contains("$ 516.00 - " + T("monthly") + " # 1", screen);
            _app.Type(T("amount_pay"), "516");
            _app.Pick(T("method_payment"), T("pay_credit_card"));
            _app.Tap(T("payment_new_card"));
            FillCard();
            _app.Tap(T("send_payment"));
            Assert.StartsWith("Not paid", _app.Phone.PendingAlert.Message);
            // With Approve still false, the renewal card payment is declined but still stored, and
            // its is_renovacion and issuer_code fields are checked.
            Assert.Equal(("NO", "741"), ((string)Stored("payments")[0]["is_renovacion"], (string)Stored("payments")[0]["issuer_code"]));
        }

        [Fact]
        public void RenewalPaymentWithoutAPremiumShowsZeroAndAFailedLoadShowsTheError()
        {
            Menu(() =>
            {
                JsonNode renewal = Stored("renewals");
                // An empty prima_with_fee makes the renewal payment form show $ 0.00.
                renewal["prima_with_fee"] = "";
                Store.Set("renewals", "1000001", renewal);
            });
            _app.Tap(T("dashboard_renewal_information_title"));
            string screen = _app.Tap(T("payment_vgii"));
            Assert.IsType<PaymentDetailsViewRenew>(_app.Phone.TopPage);
            Assert.Contains("$ 0.00 - " + T("monthly") + " # 1", screen);

            _app.Run("back");
            // Reloading the seed makes the API forget the session token, so the next request fails
            // with the service's token message.
            Store.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
            _app.Tap(T("payment_vgii"));
            Assert.Equal("Invalid or expired session token", _app.Phone.PendingAlert.Message);
            _app.Answer(T("accept"));
            Assert.IsType<RenewalView>(_app.Phone.TopPage);
            // After the error, the app stays on the renewal page and the page is no longer busy.
            Assert.False(_app.Phone.TopPage.IsBusy);
        }

        [Fact]
        public void RenewalEntryShowsOnlyWhenTheRenewalIsOffered()
        {
            string screen = Menu(() =>
            {
                JsonNode renewal = Stored("renewals");
                // With this flag false, the dashboard leaves out the renewal entry.
                renewal["renewal_information_view_visible"] = false;
                Store.Set("renewals", "1000001", renewal);
            });
            Assert.DoesNotContain(T("dashboard_renewal_information_title"), screen);
        }
    }
}
