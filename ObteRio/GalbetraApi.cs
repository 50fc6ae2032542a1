/*
 * Newtonsoft.Json data shapes for Galbetra service replies, where each JsonProperty maps a short
 * JSON key onto a readable property. GalbetraCountries, GalbetraSymptoms and GalbetraStates become
 * picker entries in AppointmentFormViewModel.
 */
using Newtonsoft.Json;

namespace ObteRio
{
    public class GalbetraApi
    {

        [JsonProperty(PropertyName = "svc")]
        public string Svc { get; set; }

        [JsonProperty(PropertyName = "st")]
        public long St { get; set; }

        [JsonProperty(PropertyName = "err")]
        public string Err { get; set; }        

        [JsonProperty(PropertyName = "ref")]
        public string Referencia { get; set; }
    }

    public class GalbetraCountries
    {
        [JsonProperty(PropertyName = "id")]
        public long Id { get; set; }

        /// <summary>
        /// IdString becomes a country picker's ObjectId and is sent as "ctry"; the numeric Id is
        /// kept as ObjectType and sent as "cc".
        /// </summary>
        [JsonProperty(PropertyName = "idstr")]
        public string IdString { get; set; }

        [JsonProperty(PropertyName = "idStrISO")]
        public string IdStringISO { get; set; }

        [JsonProperty(PropertyName = "nm")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "st")]
        public long St { get; set; }

        [JsonProperty(PropertyName = "msg")]
        public string Msg { get; set; }
    }

    public class GalbetraSymptoms
    {
        [JsonProperty(PropertyName = "id")]
        public long Id { get; set; }

        [JsonProperty(PropertyName = "nm")]
        public string Name { get; set; }
    }

    public class GalbetraStates
    {
        /// <summary>
        /// Only IdString and Name are read, forming one state picker entry.
        /// </summary>
        [JsonProperty(PropertyName = "idstr")]
        public string IdString { get; set; }

        [JsonProperty(PropertyName = "nm")]
        public string Name { get; set; }
    }
}
