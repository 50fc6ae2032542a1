/*
 * Maps one billing record from JSON, with the document held as a Base64 string under "pdfBase64"
 * and the year under the non-ASCII key "año", which must match exactly.
 */
using Newtonsoft.Json;

namespace ObteRio
{
    public class Billing
    {
        [JsonProperty(PropertyName = "NumComprobante")]
        public string ComprobanteNum { get; private set; }

        [JsonProperty(PropertyName = "policy_number")]
        public string PolicyNum { get; private set; }

        [JsonProperty(PropertyName = "pdfBase64")]
        public string PdfBase { get; private set; }

        [JsonProperty(PropertyName = "año")]
        public string Anio { get; private set; }
    }
}
