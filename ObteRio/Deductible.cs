/*
 * Maps one deductible entry from JSON whose keys mix Spanish snake_case, for the four amounts at
 * the top, with camelCase names for the rest. All properties are read-only strings that Json.NET
 * fills through their JsonProperty attributes. Amounts, percentages, dates and ids therefore need
 * parsing before use.
 */
using Newtonsoft.Json;

namespace ObteRio
{
    public class Deductible
    {
        /// <summary>
        /// The four amounts split applied versus pending and inside versus outside the USA,
        /// following the aplicado_/pendiente_ and _in_usa/_out_usa parts of their keys.
        /// </summary>
        [JsonProperty(PropertyName = "aplicado_in_usa")]
        public string DaInUSA { get; private set; }

        [JsonProperty(PropertyName = "aplicado_out_usa")]
        public string DaOutUSA { get; private set; }

        [JsonProperty(PropertyName = "pendiente_in_usa")]
        public string PdInUSA { get; private set; }

        [JsonProperty(PropertyName = "pendiente_out_usa")]
        public string PdOutUSA { get; private set; }

        [JsonProperty(PropertyName = "importOrigin")]
        public string Import { get; private set; }

        [JsonProperty(PropertyName = "updatedBy")]
        public string UpdateBy { get; private set; }

        [JsonProperty(PropertyName = "endDate")]
        public string EndDate { get; private set; }

        [JsonProperty(PropertyName = "maxCoverage")]
        public string MaxCoverage { get; private set; }

        [JsonProperty(PropertyName = "description")]
        public string Description { get; private set; }

        /// <summary>
        /// AppliedAmount and RealAppliedAmount are separate keys; neither is derived from the other
        /// here.
        /// </summary>
        [JsonProperty(PropertyName = "appliedAmount")]
        public string AppliedAmount { get; private set; }

        [JsonProperty(PropertyName = "updatedOn")]
        public string UpdatedOn { get; private set; }

        [JsonProperty(PropertyName = "createdOn")]
        public string CreatedOn { get; private set; }

        [JsonProperty(PropertyName = "version")]
        public string Version { get; private set; }

        [JsonProperty(PropertyName = "attrs")]
        public string Attrs { get; private set; }

        [JsonProperty(PropertyName = "beginDate")]
        public string BeginDate { get; private set; }

        [JsonProperty(PropertyName = "importId")]
        public string ImportId { get; private set; }

        [JsonProperty(PropertyName = "realAppliedAmount")]
        public string RealAppliedAmount { get; private set; }

        [JsonProperty(PropertyName = "statusId")]
        public string StatusId { get; private set; }

        [JsonProperty(PropertyName = "createdBy")]
        public string CreatedBy { get; private set; }

        [JsonProperty(PropertyName = "benefitsId")]
        public string BenefitsId { get; private set; }

        [JsonProperty(PropertyName = "percentage")]
        public string Percentage { get; private set; }

        /// <summary>
        /// Account and Account2 are independent keys read side by side.
        /// </summary>
        [JsonProperty(PropertyName = "account2")]
        public string Account2 { get; private set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; private set; }

        [JsonProperty(PropertyName = "account")]
        public string Account { get; private set; }

        [JsonProperty(PropertyName = "pendingAmount")]
        public string PendingAmount { get; private set; }

        /// <summary>
        /// Held as text, not a bool, so a selection check has to compare strings.
        /// </summary>
        [JsonProperty(PropertyName = "selected")]
        public string Selected { get; private set; }
    }
}
