/*
 * Maps one JSON object of a medical case's detail onto string properties through Json.NET
 * attributes. Each property is bound to the snake_case key named in its JsonProperty attribute,
 * not to its own name. The date fields are plain strings, taken as they arrive with nothing
 * parsed.
 */
using Newtonsoft.Json;

namespace ObteRio
{
    /// <summary>
    /// JSON model for one entry of a medical case's detail, as the detail popup shows it.
    /// </summary>
    public class MedicalCaseDetail
    {
        [JsonProperty(PropertyName = "numero_caso")]
        public string CaseNumber { get; set; }

        [JsonProperty(PropertyName = "client_name")]
        public string ClientName { get; set; }

        [JsonProperty(PropertyName = "nombre_categoria")]
        public string NombreCategoria { get; set; }

        [JsonProperty(PropertyName = "nombre_estado")]
        public string NombreEstado { get; set; }

        [JsonProperty(PropertyName = "fecha_creacion_formated")]
        public string FechaCreacionFormated { get; set; }

        /// <summary>
        /// The attribute, not the property name, picks the JSON key, so renaming this property
        /// keeps deserialization working, while changing the key string does not.
        /// </summary>
        [JsonProperty(PropertyName = "fecha_desde_formated")]
        public string ServiceDateFromFormated { get; set; }

        [JsonProperty(PropertyName = "fecha_hasta_formated")]
        public string ServiceDateToFormated { get; set; }

        [JsonProperty(PropertyName = "nombre_proveedor")]
        public string ProviderName { get; set; }

        [JsonProperty(PropertyName = "nombre_pais")]
        public string NombrePais { get; set; }

        [JsonProperty(PropertyName = "codigo_diagnostico")]
        public string DiagnosisCode { get; set; }

        [JsonProperty(PropertyName = "diagnostico")]
        public string Diagnostic { get; set; }

        /// <summary>
        /// A key missing from the JSON leaves its property null, and the popup then shows an empty
        /// value.
        /// </summary>
        [JsonProperty(PropertyName = "nombre_nota")]
        public string NombreNote { get; set; }
    }
}
