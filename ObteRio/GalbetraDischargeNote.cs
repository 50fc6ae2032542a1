/*
 * Carries a discharge note for one consult encounter, mapping short JSON keys such as ceId or
 * provnm onto readable property names with Newtonsoft. The general consult view model reads its
 * diagnostic codes, its subjective and objective SOAP text, and its document URL.
 */
using Newtonsoft.Json;

namespace ObteRio
{
    public class GalbetraDischargeNote
    {
        [JsonProperty(PropertyName = "ceId")]
        public long ConsultEncounterId { get; set; }

        /// <summary>
        /// This is one string even though the name is plural, and it is shown as is without
        /// splitting.
        /// </summary>
        [JsonProperty(PropertyName = "diagCode1")]
        public string DiagnosticCodes { get; set; }

        [JsonProperty(PropertyName = "cptCode")]
        public string CPTcodes { get; set; }

        [JsonProperty(PropertyName = "soapNoteSubj")]
        public string SOAPNoteSubjective { get; set; }

        [JsonProperty(PropertyName = "soapNoteObj")]
        public string SOAPNoteObjective { get; set; }

        [JsonProperty(PropertyName = "soapNotePlan")]
        public string SOAPNotePlan { get; set; }

        [JsonProperty(PropertyName = "rx")]
        public string CurrentMedicationRx { get; set; }

        [JsonProperty(PropertyName = "provnm")]
        public string ProviderName { get; set; }

        /// <summary>
        /// The numeric fields are non-nullable longs, so a key absent from the JSON leaves them at
        /// 0.
        /// </summary>
        [JsonProperty(PropertyName = "statusRx")]
        public long statusRx { get; set; }

        [JsonProperty(PropertyName = "flwpUtCare")]
        public long FlwpUtCare { get; set; }

        [JsonProperty(PropertyName = "flwpSupport")]
        public long FlwpSupport { get; set; }

        [JsonProperty(PropertyName = "flwpSpecialist")]
        public long FlwpSpecialist { get; set; }

        [JsonProperty(PropertyName = "soapNoteAssessment")]
        public string SOAPNoteAssessment { get; set; }

        [JsonProperty(PropertyName = "soapNoteTreatmentOption")]
        public string SOAPNoteTreatmentOption { get; set; }

        [JsonProperty(PropertyName = "soapNoteAddnlInfo")]
        public string SOAPNoteAddnlInfo { get; set; }

        /// <summary>
        /// An empty or null value here hides the attachment in the view model.
        /// </summary>
        [JsonProperty(PropertyName = "dsntUrl")]
        public string DischargeNoteUrl { get; set; }
    }
}
