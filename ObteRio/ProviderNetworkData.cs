using Newtonsoft.Json;

namespace ObteRio
{
    /// <summary>
    /// One provider of the network directory, with its details as display text. Latitud and
    /// Longitud are the coordinates as text, empty when unknown.
    /// </summary>
    public class ProviderNetworkData
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("providerName")]
        public string ProviderName { get; set; }

        [JsonProperty("providerType")]
        public string ProviderType { get; set; }

        [JsonProperty("speciality")]
        public string Speciality { get; set; }

        [JsonProperty("website")]
        public string Website { get; set; }

        [JsonProperty("phoneNumber")]
        public string PhoneNumber { get; set; }

        [JsonProperty("address")]
        public string Address { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("latitud")]
        public string Latitud { get; set; }

        [JsonProperty("longitud")]
        public string Longitud { get; set; }
    }
}
