/*
 * Maps a short claim summary from a subset of Claim's JSON keys, including "monto_pagado",
 * "status" and the trailing-underscore "venezuela_". All values are strings with public setters.
 */
using Newtonsoft.Json;

namespace ObteRio
{
    public class PolicyEob
    {
        [JsonProperty(PropertyName = "monto_pagado")]
        public string AmountPay { get; set; }

        [JsonProperty(PropertyName = "numero_reclamo")]
        public string ClaimNumber { get; set; }

        [JsonProperty(PropertyName = "tipo_reclamo")]
        public string ClaimType { get; set; }

        [JsonProperty(PropertyName = "status")]
        public string Status { get; set; }

        [JsonProperty(PropertyName = "red")]
        public string Red { get; set; }

        [JsonProperty(PropertyName = "venezuela_")]
        public string Venezuela { get; set; }

        [JsonProperty(PropertyName = "download")]
        public string Download { get; set; }

    }
    
}
