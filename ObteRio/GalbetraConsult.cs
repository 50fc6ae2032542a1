/*
 * Holds one consultation intake: the reason, the symptoms, allergies, medical, family and
 * screening history, immunizations, current medication and diagnosis, and alcohol, smoking, drug,
 * vaping and activity habits. Newtonsoft.Json maps each property to the short key in its
 * JsonProperty attribute, so the C# names can change while the JSON keys must stay exactly as
 * written.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace ObteRio
{
    public class GalbetraConsult
    {
        [JsonProperty(PropertyName = "prblm")]
        public string ConsultReason { get; set; }

        /// <summary>
        /// Symptoms is the only list here: each entry serializes as one string in a JSON array, and
        /// a null list is written as null under default settings.
        /// </summary>
        [JsonProperty(PropertyName = "smptms")]
        public List<string> Symptoms { get; set; }

        [JsonProperty(PropertyName = "alrg")]
        public string KnownAllergies { get; set; }

        [JsonProperty(PropertyName = "mdhst")]
        public string MedicalHistory { get; set; }

        [JsonProperty(PropertyName = "curx")]
        public string CurrentRx { get; set; }

        [JsonProperty(PropertyName = "priorHosp")]
        public string PriorHospitalization { get; set; }

        [JsonProperty(PropertyName = "famhist")]
        public string FamilyHistory { get; set; }

        [JsonProperty(PropertyName = "screening")]
        public string ScreeningHistory { get; set; }

        [JsonProperty(PropertyName = "immun")]
        public string Immunizations { get; set; }

        [JsonProperty(PropertyName = "curdiag")]
        public string CurrentDiagnosis { get; set; }

        [JsonProperty(PropertyName = "alcoHist")]
        public string AlcoholHistory { get; set; }

        [JsonProperty(PropertyName = "smkHist")]
        public string SmokingHistory { get; set; }

        [JsonProperty(PropertyName = "drugHist")]
        public string DrugHistory { get; set; }

        [JsonProperty(PropertyName = "vapHist")]
        public string VapingHistory { get; set; }

        [JsonProperty(PropertyName = "physicAct")]
        public string PhysicalcActivity { get; set; }
    }
}
