// Stand-in for the insurer's web API: sign-in, passwords, and what the app loads into its
// session after signing in.
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace InsurerApi.Endpoints
{
    public static class Session
    {
        [Endpoint("auth", Open = true)]
        static object Auth(Call call)
        {
            string policy = call["policy"] ?? "";
            var account = Store.Section("accounts")[policy] as JsonObject;
            if (account == null || (string)account["password"] != call["password"])
            {
                throw new ApiError(401, 401, "Incorrect policy number or password");
            }
            return new JsonObject
            {
                ["jwt"] = Store.NewToken(policy),
                ["changed_password"] = (bool)account["password_changed"]
            };
        }

        /// <summary>Gives the member a new temporary password by mail.</summary>
        [Endpoint("reset_password", Open = true)]
        static object ResetPassword(Call call)
        {
            string policy = call.Need("policy");
            var account = Store.Section("accounts")[policy] as JsonObject ?? throw new ApiError(404, 404, "No policy with number " + policy);
            string password = Convert.ToHexString(RandomNumberGenerator.GetBytes(4)).ToLowerInvariant();
            account["password"] = password;
            account["password_changed"] = false;
            Store.Mail((string)Store.Policy(policy)["client_email"], "Password reset", "Your temporary password is " + password);
            return new JsonObject { ["sent"] = true };
        }

        [Endpoint("change_password")]
        static object ChangePassword(Call call)
        {
            var account = (JsonObject)Store.Section("accounts")[call.PolicyNumber];
            if ((string)account["password"] != call["old_password"])
            {
                throw new ApiError(400, 400, "The current password is not correct");
            }
            account["password"] = call.Need("new_password");
            account["password_changed"] = true;
            return new JsonObject { ["changed"] = true };
        }

        [Endpoint("information")]
        static object Information(Call call) => call.Policy;

        /// <summary>Each document's address is made absolute for the caller.</summary>
        [Endpoint("documents")]
        static object Documents(Call call)
        {
            var documents = Store.Of("documents", call.PolicyNumber)?.AsObject() ?? new JsonObject();
            foreach (var document in documents.Select(pair => pair.Value).OfType<JsonObject>())
            {
                Absolute(call, document);
            }
            return documents;
        }

        [Endpoint("plan_documents")]
        static object PlanDocuments(Call call)
        {
            var documents = Store.Of("plan_documents", call.PolicyNumber)?.AsArray() ?? new JsonArray();
            foreach (var document in documents.OfType<JsonObject>())
            {
                Absolute(call, document);
            }
            return documents;
        }

        static void Absolute(Call call, JsonObject document)
        {
            foreach (string key in new[] { "download", "download_direct" })
            {
                if (document[key] is JsonValue path && !((string)path).StartsWith("http"))
                {
                    document[key] = call.BaseUrl + (string)path;
                }
            }
        }

        /// <summary>
        /// A document of the policy, as a PDF naming it, the policy and what the request asks
        /// for (such as the insured member of an ID card).
        /// </summary>
        [Endpoint("document/{name}")]
        static IResult Document(Call call)
        {
            string name = call.Request.RouteValues["name"]?.ToString();
            var lines = new List<string> { "Document: " + name, "Policy: " + call.PolicyNumber, "Policy holder: " + (string)call.Policy["client_name"] };
            lines.AddRange(call.Request.Query.Select(pair => pair.Key + ": " + pair.Value));
            lines.AddRange(call.Fields.Select(pair => pair.Key + ": " + pair.Value));
            return Results.File(Pdf.Of(lines.ToArray()), "application/pdf", name + ".pdf");
        }

        [Endpoint("agent")]
        static object Agent(Call call) => Store.Of("agents", call.PolicyNumber) ?? new JsonObject();

        [Endpoint("countries")]
        static object Countries(Call call) => Store.Seed["countries"];

        [Endpoint("countries_travel")]
        static object CountriesTravel(Call call) => Store.Seed["countries_travel"];

        [Endpoint("currencies")]
        static object Currencies(Call call) => Store.Seed["currencies"];

        [Endpoint("electronic_billing")]
        static object ElectronicBilling(Call call) => Store.Of("electronic_billing", call.PolicyNumber) ?? new JsonArray();

        [Endpoint("amount_balance_eva")]
        static object AmountBalance(Call call) => Store.Of("amount_balance", call.PolicyNumber) ?? new JsonObject();

        [Endpoint("provider_search")]
        static object ProviderSearch(Call call) => Store.Seed["provider_search"];

        [Endpoint("eobs")]
        static object Eobs(Call call) => Store.Of("eobs", call.PolicyNumber) ?? new JsonArray();

        [Endpoint("information_renewal")]
        static object InformationRenewal(Call call) => Store.Of("renewals", call.PolicyNumber) ?? new JsonObject();

        /// <summary>The address under which the API serves documents and pages.</summary>
        [Endpoint("api_url")]
        static object ApiUrl(Call call) => call.BaseUrl + "api";

        /// <summary>The policy as a web page, for the app's policy tab.</summary>
        [Endpoint("api/view_policy")]
        static IResult ViewPolicy(Call call)
        {
            JsonObject policy = call.Policy;
            string[] rows = { "policy_number", "client_name", "plan", "option", "coverage", "effective_date_formated", "renewal_date_formated", "paid_to_date_formated", "agent_name" };
            string html = "<html><body><h1>Policy " + policy["policy_number"] + "</h1><table>"
                + string.Concat(rows.Select(row => "<tr><th>" + row + "</th><td>" + System.Net.WebUtility.HtmlEncode((string)policy[row]) + "</td></tr>"))
                + "</table></body></html>";
            return Results.Content(html, "text/html");
        }
    }
}
