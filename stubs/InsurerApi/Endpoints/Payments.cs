// Stand-in for the insurer's web API: invoices, premium detail, payment history, the renewal,
// and payments, which go to a billing service that declines them unless a test approves them.
using System.Globalization;
using System.Text.Json.Nodes;

namespace InsurerApi.Endpoints
{
    public static class Payments
    {
        /// <summary>
        /// The billing service's answer: it declines every payment ("not paid") unless a test's
        /// own call sets this. Nothing in the phone or a run sets it.
        /// </summary>
        public static bool Approve { get; set; }

        /// <summary>An invoice of the policy: its record, holding its PDF as base64.</summary>
        [Endpoint("billing_document/{number}")]
        static object BillingDocument(Call call)
        {
            string number = call.Request.RouteValues["number"]?.ToString();
            var invoice = (Store.Of("electronic_billing", call.PolicyNumber) as JsonArray)?.OfType<JsonObject>()
                .FirstOrDefault(billing => (string)billing["NumComprobante"] == number)
                ?? throw new ApiError(404, 404, "No invoice " + number + " for this policy");
            invoice["pdfBase64"] = Convert.ToBase64String(Pdf.Of("Invoice " + number, "Policy: " + call.PolicyNumber,
                "Policy holder: " + (string)call.Policy["client_name"], "Year: " + (string)invoice["año"], "Amount: " + (string)invoice["amount"]));
            return invoice;
        }

        /// <summary>The renewal, priced for the company asked for when one is sent.</summary>
        [Endpoint("information_renewal")]
        static object InformationRenewal(Call call)
        {
            var renewal = Store.Of("renewals", call.PolicyNumber) as JsonObject ?? new JsonObject();
            if (call["compania"] != null && renewal.Count > 0)
            {
                renewal["issuer_code"] = call["compania"];
            }
            return renewal;
        }

        /// <summary>Turns the renewal on with the chosen issuer and mails the confirmation.</summary>
        [Endpoint("activar_renovacion")]
        static object ActivarRenovacion(Call call)
        {
            OwnPolicy(call, "policy");
            var renewal = Store.Of("renewals", call.PolicyNumber) as JsonObject;
            if (renewal == null || renewal.Count == 0)
            {
                throw new ApiError(404, 404, "The policy has no renewal to activate");
            }
            string email = call.Need("email_renovacion");
            renewal["renovacion_activa"] = "SI";
            renewal["issuer_code"] = call.Need("issuer_code");
            renewal["email_renovacion"] = email;
            renewal["renovaciones_vgii_visible"] = false;
            Store.Set("renewals", call.PolicyNumber, renewal);
            Store.Mail(email, "Renewal activated", "Policy " + call.PolicyNumber + " renews with issuer " + call["issuer_code"] + ".");
            return new JsonObject { ["activated"] = true };
        }

        [Endpoint("detail_premium_current")]
        static object DetailPremiumCurrent(Call call) => Store.Of("premium_detail", call.PolicyNumber) ?? new JsonObject { ["detailsBalancesOfPremium"] = new JsonArray() };

        /// <summary>
        /// The policy years of the payment history ("start|end"), from the history date on when
        /// one is sent.
        /// </summary>
        [Endpoint("list_period_payments")]
        static object ListPeriodPayments(Call call)
        {
            string from = call["history_date"] ?? "";
            var periods = Store.Of("payment_periods", call.PolicyNumber) as JsonArray ?? new JsonArray();
            return new JsonArray(periods.OfType<JsonObject>()
                .Where(period => string.CompareOrdinal(((string)period["value"]).Split('|')[1], from) >= 0)
                .Select(period => (JsonNode)period.DeepClone()).ToArray());
        }

        /// <summary>
        /// The payments of a period, ten a page from the offset "limit"; pagination is the count
        /// divided by ten.
        /// </summary>
        [Endpoint("historic_payments")]
        static object HistoricPayments(Call call)
        {
            string period = call.Need("dates");
            int offset = int.Parse(call["limit"] ?? "0", CultureInfo.InvariantCulture);
            var payments = Store.Of("payment_history", call.PolicyNumber)?[period] as JsonArray ?? new JsonArray();
            return new JsonObject
            {
                ["total_payments"] = payments.Count,
                ["pagination"] = (payments.Count / 10).ToString(CultureInfo.InvariantCulture),
                ["payments"] = new JsonArray(payments.Skip(offset).Take(10).Select(payment => payment.DeepClone()).ToArray())
            };
        }

        /// <summary>
        /// A payment by card ("cc") or electronic check ("ec"). Every attempt is stored; an
        /// approved one lowers the balance due and joins the current period's history.
        /// </summary>
        [Endpoint("payment")]
        static object Payment(Call call)
        {
            OwnPolicy(call, "policy_number");
            decimal amount = decimal.TryParse(call["amount_pay"], NumberStyles.Number, CultureInfo.InvariantCulture, out decimal value) ? value : 0;
            if (amount <= 0)
            {
                throw new ApiError(400, 400, "The amount to pay must be greater than zero");
            }
            string method = call.Need("payment_method");
            var payment = new JsonObject
            {
                ["payment_method"] = method,
                ["amount_pay"] = amount.ToString("0.00", CultureInfo.InvariantCulture),
                ["email"] = call["email"],
                ["is_renovacion"] = call["is_renovacion"],
                ["issuer_code"] = call["issuer_code"],
                ["card_last_digits"] = Last4(call["card_number"]),
                ["bank_name"] = call["bank_name"],
                ["account_last_digits"] = Last4(call["account_number"]),
                ["file_name"] = call["file_1_name"],
                ["status"] = Approve ? "approved" : "declined"
            };
            if (!Approve)
            {
                Store.Add("payments", call.PolicyNumber, payment);
                throw new ApiError(402, 402, "Not paid: the payment was declined by the " + (method == "ec" ? "bank" : "card issuer") + ".");
            }
            string transaction = "TX" + DateTime.UtcNow.ToString("yyMMddHHmmssfff", CultureInfo.InvariantCulture);
            payment["transaction_id"] = transaction;
            Store.Add("payments", call.PolicyNumber, payment);

            var data = Store.Of("amount_balance", call.PolicyNumber) as JsonObject;
            if (data?["data"]?[0] is JsonObject balance)
            {
                decimal due = decimal.Parse((string)balance["amountBalance"], CultureInfo.InvariantCulture);
                decimal paid = decimal.Parse((string)balance["amountPaid"] ?? "0", CultureInfo.InvariantCulture);
                balance["amountBalance"] = Math.Max(0, due - amount).ToString("0.00", CultureInfo.InvariantCulture);
                balance["amountPaid"] = (paid + amount).ToString("0.00", CultureInfo.InvariantCulture);
                Store.Set("amount_balance", call.PolicyNumber, data);
            }
            string today = DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            var current = (Store.Of("payment_periods", call.PolicyNumber) as JsonArray)?.OfType<JsonObject>()
                .Select(period => (string)period["value"])
                .FirstOrDefault(period => string.CompareOrdinal(period.Split('|')[0], today) <= 0 && string.CompareOrdinal(period.Split('|')[1], today) >= 0);
            if (current != null)
            {
                var history = Store.Of("payment_history", call.PolicyNumber) as JsonObject ?? new JsonObject();
                var payments = history[current] as JsonArray ?? new JsonArray();
                payments.Insert(0, new JsonObject
                {
                    ["payment_type"] = method == "ec" ? "Electronic check" : "Credit card",
                    ["posted_date"] = DateTime.Today.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture),
                    ["total_amount"] = amount.ToString("0.00", CultureInfo.InvariantCulture),
                    ["transaction_id"] = transaction,
                    ["status_transaction"] = "APPROVED",
                    ["status_id"] = "1",
                    ["statusText"] = "Approved"
                });
                history[current] = payments;
                Store.Set("payment_history", call.PolicyNumber, history);
            }
            return new JsonObject { ["paid"] = true, ["transaction_id"] = transaction };
        }

        /// <summary>Refuses a request made for another policy than the session's.</summary>
        static void OwnPolicy(Call call, string field)
        {
            if (call.Need(field) != call.PolicyNumber)
            {
                throw new ApiError(403, 403, "Policy " + call[field] + " does not belong to this session");
            }
        }

        static string Last4(string number)
        {
            string digits = new string((number ?? "").Where(char.IsDigit).ToArray());
            return digits.Length == 0 ? null : digits.Substring(Math.Max(0, digits.Length - 4));
        }
    }
}
