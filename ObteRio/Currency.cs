/*
 * Holds a currency as Json.NET reads it, with its id and name taken from the lowercase "id" and
 * "name" keys.
 */
using Newtonsoft.Json;

namespace ObteRio
{
    public class Currency
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }
    }
}
