using Newtonsoft.Json;

namespace ObteRio
{
    /// <summary>
    /// A period of the payment history: Value is sent back to ask for its payments, Texto is shown.
    /// </summary>
    public class PolicyPeriod
    {
        [JsonProperty(PropertyName = "value")]
        public string Value { get; private set; }

        [JsonProperty(PropertyName = "texto")]
        public string Texto { get; private set; }
    }
}
