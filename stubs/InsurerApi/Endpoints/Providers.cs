// Stand-in for the insurer's web API: the provider directory and the network directory, their
// cities, searches, provider sheets as PDF and mails of a provider's details.
using System.Text.Json.Nodes;

namespace InsurerApi.Endpoints
{
    public static class Providers
    {
        [Endpoint("provider_search_network")]
        static object ProviderSearchNetwork(Call call) => Store.Seed["provider_search_network"];

        /// <summary>The cities where the directory has providers, of the country "pays" ("0": all).</summary>
        [Endpoint("city")]
        static object City(Call call) => Cities(Directory().Select(p => p["adresse"].AsObject()), "identifiantVille", "ville", "identifiantPays", call["pays"]);

        /// <summary>The cities where the network has providers, of the country "country" (empty: all).</summary>
        [Endpoint("city_network")]
        static object CityNetwork(Call call) => Cities(Network(), "cityId", "city", "countryId", call["country"]);

        /// <summary>
        /// Providers matching the name ("nom", part of it), country ("pays"), city ("ville"), and
        /// any of the type and specialty ids (JSON lists). "0" and empty lists do not filter.
        /// </summary>
        [Endpoint("provider_data")]
        static object ProviderData(Call call)
        {
            string name = call["nom"], country = call["pays"], city = call["ville"];
            var types = Ids(call["providertypes"]);
            var specialties = Ids(call["specialites"]);
            return new JsonArray(Directory().Where(p =>
                    Contains((string)p["prenom"] + " " + (string)p["nom"], name)
                    && Matches(country, (string)p["adresse"]["identifiantPays"])
                    && Matches(city, (string)p["adresse"]["identifiantVille"])
                    && (types.Count == 0 || types.Contains((string)p["type"]["identifiant"]))
                    && (specialties.Count == 0 || p["specialites"].AsArray().Any(s => specialties.Contains((string)s["identifiant"]))))
                .Select(p => p.DeepClone()).ToArray());
        }

        /// <summary>
        /// Network providers matching "firstName" (part of the name), "country", "city" and any of
        /// the type and specialty ids (JSON lists); empty values do not filter.
        /// </summary>
        [Endpoint("provider_network_data")]
        static object ProviderNetworkData(Call call)
        {
            string name = call["firstName"], country = call["country"], city = call["city"];
            var types = Ids(call["providertypes"]);
            var specialties = Ids(call["specialites"]);
            return new JsonArray(Network().Where(p =>
                    Contains((string)p["providerName"], name)
                    && Matches(country, (string)p["countryId"])
                    && Matches(city, (string)p["cityId"])
                    && (types.Count == 0 || types.Contains((string)p["providerTypeId"]))
                    && (specialties.Count == 0 || p["specialityIds"].AsArray().Any(s => specialties.Contains((string)s))))
                .Select(p => p.DeepClone()).ToArray());
        }

        [Endpoint("mail_provider")]
        static object MailProvider(Call call)
        {
            var provider = Directory().FirstOrDefault(p => (string)p["identifiant"] == call["identifiant"]) ?? throw new ApiError(404, 404, "No provider with id " + call["identifiant"]);
            Store.Mail(call.Need("email"), "Provider " + ((string)provider["prenom"] + " " + (string)provider["nom"]).Trim(), call["information"]);
            return new JsonObject { ["sent"] = true };
        }

        [Endpoint("mail_provider_network")]
        static object MailProviderNetwork(Call call)
        {
            var provider = Network().FirstOrDefault(p => (string)p["id"] == call["id"]) ?? throw new ApiError(404, 404, "No provider with id " + call["id"]);
            Store.Mail(call.Need("email"), "Provider " + (string)provider["providerName"], call["information"]);
            return new JsonObject { ["sent"] = true };
        }

        /// <summary>The sheet of one network provider ("id").</summary>
        [Endpoint("api/downloadProviderById")]
        static IResult DownloadProviderById(Call call)
        {
            var provider = Network().FirstOrDefault(p => (string)p["id"] == call["id"]) ?? throw new ApiError(404, 404, "No provider with id " + call["id"]);
            return Results.File(Pdf.Of(Sheet(provider).ToArray()), "application/pdf", "provider.pdf");
        }

        /// <summary>The sheets of the network providers posted as "data" (a JSON list).</summary>
        [Endpoint("api/exportProvidersNetwork")]
        static IResult ExportProvidersNetwork(Call call)
        {
            var providers = JsonNode.Parse(call.Need("data")).AsArray().OfType<JsonObject>().ToList();
            var lines = new List<string> { "Network providers: " + providers.Count };
            foreach (var provider in providers)
            {
                lines.Add("");
                lines.AddRange(Sheet(provider));
            }
            return Results.File(Pdf.Of(lines.ToArray()), "application/pdf", "providers.pdf");
        }

        static IEnumerable<string> Sheet(JsonObject provider) =>
            new[] { "providerName", "providerType", "speciality", "phoneNumber", "address", "city", "country", "website" }
                .Select(key => key + ": " + (string)provider[key]);

        static IEnumerable<JsonObject> Directory() => Store.Seed["providers"].AsArray().OfType<JsonObject>();

        static IEnumerable<JsonObject> Network() => Store.Seed["provider_network"].AsArray().OfType<JsonObject>();

        static JsonArray Cities(IEnumerable<JsonObject> places, string idKey, string nameKey, string countryKey, string country) =>
            new JsonArray(places.Where(place => Matches(country, (string)place[countryKey]))
                .GroupBy(place => (string)place[idKey])
                .Select(city => (JsonNode)new JsonObject { ["identifiant"] = city.Key, ["libelle"] = (string)city.First()[nameKey], ["libelleRecherche"] = ((string)city.First()[nameKey]).ToUpperInvariant() })
                .ToArray());

        /// <summary>An id chosen on a picker: "0" (all) and empty do not filter.</summary>
        static bool Matches(string wanted, string value) => wanted == null || wanted == "0" || wanted == value;

        static bool Contains(string text, string part) => part == null || (text ?? "").Contains(part.Trim(), StringComparison.OrdinalIgnoreCase);

        /// <summary>A JSON list of ids; the "all" id "0" in it means no filter.</summary>
        static List<string> Ids(string json)
        {
            var ids = string.IsNullOrEmpty(json) ? new List<string>() : JsonNode.Parse(json).AsArray().Select(id => (string)id).ToList();
            return ids.Contains("0") ? new List<string>() : ids;
        }
    }
}
