/*
 * Holds one policy amendment as read from JSON, with each property mapped by JsonProperty to a key
 * such as "policy_number" or "fecha".
 */
using Newtonsoft.Json;

namespace ObteRio
{
	public class PolicyAmendament
	{
        /// <summary>
        /// The setters are private, yet the JsonProperty attribute lets Json.NET fill them, so
        /// other code can only read these values.
        /// </summary>
        [JsonProperty(PropertyName="policy_number")]
        public string PolicyNumber { get; private set; }

        [JsonProperty(PropertyName = "segment_pointer")]
        public string SegmentPointer { get; private set; }

        [JsonProperty(PropertyName = "fecha")]
        public string Fecha { get; private set; }

        [JsonProperty(PropertyName = "unido")]
        public string Unido { get; private set; }

        [JsonProperty(PropertyName = "fecha_formated")]
        public string FechaFormated { get; private set; }

        [JsonProperty(PropertyName = "tipo")]
        public string Tipo { get; private set; }

		public PolicyAmendament ()
		{
		}
	}
}
