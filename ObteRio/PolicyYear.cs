/*
 * Maps one policy year from JSON as four read-only strings: the range, its value, and the from and
 * to bounds.
 */
using Newtonsoft.Json;

namespace ObteRio
{
    public class PolicyYear
    {
        [JsonProperty(PropertyName = "date_range")]
        public string DateRange { get; private set; }

        [JsonProperty(PropertyName = "date_range_value")]
        public string DateRangeVal { get; private set; }

        [JsonProperty(PropertyName = "from")]
        public string From { get; private set; }

        [JsonProperty(PropertyName = "to")]
        public string To { get; private set; }
    }
}
