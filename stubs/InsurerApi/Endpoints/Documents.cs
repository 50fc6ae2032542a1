// Stand-in for the insurer's web API: which documents a policy may see, the deductible
// accumulators of its members, and the proof of coverage mailed to a provider in the USA.
using System.Text.Json.Nodes;

namespace InsurerApi.Endpoints
{
    public static class Documents
    {
        /// <summary>The flags of the documents the policy may see (all false when none are set).</summary>
        [Endpoint("validation_document")]
        static object ValidationDocument(Call call) => Store.Of("document_validation", call.PolicyNumber) ?? new JsonObject();

        /// <summary>The deductible applied and pending of one member in one policy year.</summary>
        [Endpoint("deductible")]
        static object Deductible(Call call)
        {
            string member = call.Need("client_number");
            string year = call.Need("policy_year");
            return Store.Of("deductibles", call.PolicyNumber)?[member]?[year]
                ?? throw new ApiError(404, 404, "No deductible found for member " + member + " in policy year " + year);
        }

        /// <summary>Mails the members' proof of coverage for the provider and service date given.</summary>
        [Endpoint("send_email_provider_id_cards")]
        static object SendEmailProviderIdCards(Call call)
        {
            string email = call.Need("email");
            var members = call.Policy["integrantes"].AsArray().Select(member => (string)member["client_name"] + " (" + (string)member["client_number"] + ")");
            Store.Mail(email, "Proof of coverage, policy " + call.PolicyNumber,
                "Provider: " + call["nombre_proveedor"] + "\nTax ID: " + call["tax_id"] + "\nService date: " + call["fecha_servicio"]
                + "\nPolicy holder: " + (string)call.Policy["client_name"] + "\nMembers: " + string.Join(", ", members));
            return new JsonObject { ["sent"] = true };
        }
    }
}
