/*
 * Holds one consult record as read from or written to JSON with Newtonsoft, each property bound to
 * a fixed wire key through JsonProperty. Every property is a string, so identifiers, dates, flags
 * and status all travel as text, and any parsing or validation is left to whoever uses the record.
 */
using Newtonsoft.Json;

namespace ObteRio
{
    /// <summary>
    /// Key names mix Spanish and English. Only the PropertyName strings must match the JSON, so the
    /// C# names can be renamed but changing a string breaks the mapping for that field.
    /// </summary>
    public class Consult
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        /// <summary>
        /// This is separate from Id above: the two are bound to different keys and nothing here
        /// links them.
        /// </summary>
        [JsonProperty(PropertyName = "id_consulta")]
        public string IdConsulta { get; set; }

        [JsonProperty(PropertyName = "id_sintoma")]
        public string IdSintoma { get; set; }

        [JsonProperty(PropertyName = "policy_number")]
        public string PolicyNumber { get; set; }

        [JsonProperty(PropertyName = "nombres")]
        public string Nombres { get; set; }

        [JsonProperty(PropertyName = "apellidos")]
        public string Apellidos { get; set; }

        /// <summary>
        /// The birth date stays as raw text, and no format is enforced.
        /// </summary>
        [JsonProperty(PropertyName = "date_birth")]
        public string DateBirth { get; set; }

        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }

        [JsonProperty(PropertyName = "direccion")]
        public string Direccion { get; set; }

        [JsonProperty(PropertyName = "zip_code")]
        public string ZipCode { get; set; }

        [JsonProperty(PropertyName = "pais_consulta")]
        public string PaisConsulta { get; set; }

        [JsonProperty(PropertyName = "region_member")]
        public string RegionMember { get; set; }

        [JsonProperty(PropertyName = "telefono")]
        public string Telefono { get; set; }

        [JsonProperty(PropertyName = "razon_consulta")]
        public string RazonConsulta { get; set; }

        [JsonProperty(PropertyName = "tipo_consulta")]
        public string TipoConsulta { get; set; }

        [JsonProperty(PropertyName = "sintoma")]
        public string Sintoma { get; set; }

        [JsonProperty(PropertyName = "alergia")]
        public string Alergia { get; set; }

        [JsonProperty(PropertyName = "condicion_medica")]
        public string CondicionMedica { get; set; }

        [JsonProperty(PropertyName = "prescripcion_medica")]
        public string PrescripcionMedica { get; set; }

        [JsonProperty(PropertyName = "enroll_member")]
        public string EnrollMember { get; set; }

        [JsonProperty(PropertyName = "gender")]
        public string Gender { get; set; }

        [JsonProperty(PropertyName = "segment_code")]
        public string SegmentCode { get; set; }

        [JsonProperty(PropertyName = "region")]
        public string Region { get; set; }

        [JsonProperty(PropertyName = "client_number")]
        public string ClientNumber { get; set; }

        /// <summary>
        /// The consult URL is plain text, and nothing here checks it.
        /// </summary>
        [JsonProperty(PropertyName = "url_consult")]
        public string UrlConsult { get; set; }

        [JsonProperty(PropertyName = "inselg")]
        public string Inselg { get; set; }

        /// <summary>
        /// This flag is kept as a string rather than a bool, so its value is whatever text the JSON
        /// carries.
        /// </summary>
        [JsonProperty(PropertyName = "is_remote_monitoring")]
        public string IsRemoteMonitoring { get; set; }

        [JsonProperty(PropertyName = "status")]
        public string Status { get; set; }

        [JsonProperty(PropertyName = "user_id")]
        public string UserId { get; set; }

        /// <summary>
        /// Creation and update times are strings with no format enforced here.
        /// </summary>
        [JsonProperty(PropertyName = "created_at")]
        public string CreatedAt { get; set; }

        [JsonProperty(PropertyName = "updated_at")]
        public string UpdatedAt { get; set; }

        [JsonProperty(PropertyName = "tag")]
        public string Tag { get; set; }
    }
}
