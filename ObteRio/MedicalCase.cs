/*
 * Holds one medical case record read from JSON with Newtonsoft.Json. Each JsonProperty attribute
 * maps a property to its JSON key, so the C# name and the key often differ. The history view model
 * turns each record into one card and uses the code strings below to decide which buttons the card
 * gets.
 */
using Newtonsoft.Json;

namespace ObteRio 
{
    public class MedicalCase
    {
        /// <summary>
        /// The case number is the key sent to fetch the case detail and forms the first part of the
        /// downloaded PDF's file name.
        /// </summary>
        [JsonProperty(PropertyName = "numero_caso")]
        public string CaseNumber { get; set; }

        [JsonProperty(PropertyName = "policy_number")]
        public string PolicyNumber { get; set; }

        [JsonProperty(PropertyName = "client_name")]
        public string ClientName { get; set; }

        [JsonProperty(PropertyName = "fecha_creacion_formated")]
        public string FechaCreacionFormated { get; set; }

        [JsonProperty(PropertyName = "fecha_desde_formated")]
        public string ServiceDateFromFormated { get; set; }

        [JsonProperty(PropertyName = "fecha_hasta_formated")]
        public string ServiceDateToFormated { get; set; }

        [JsonProperty(PropertyName = "nombre_proveedor")]
        public string ProviderName { get; set; }

        [JsonProperty(PropertyName = "agent_code")]
        public string AgentCode { get; set; }

        [JsonProperty(PropertyName = "categoria")]
        public string Categoria { get; set; }

        [JsonProperty(PropertyName = "estado")]
        public string Status { get; set; }

        [JsonProperty(PropertyName = "pais_servicio")]
        public string PaisServicio { get; set; }

        [JsonProperty(PropertyName = "id_proveedor")]
        public string IdProveedor { get; set; }

        /// <summary>
        /// The history view only offers the download row when this code is exactly "1", "3" or
        /// "12".
        /// </summary>
        [JsonProperty(PropertyName = "tipo_nota")]
        public string NoteType { get; set; }

        [JsonProperty(PropertyName = "tipo_carta")]
        public string TipoCarta { get; set; }

        [JsonProperty(PropertyName = "red")]
        public string Red { get; set; }

        [JsonProperty(PropertyName = "pais_poliza")]
        public string PaisPoliza { get; set; }

        [JsonProperty(PropertyName = "nombre_categoria")]
        public string NombreCategoria { get; set; }

        /// <summary>
        /// This value is used as a translation key when the status label is shown, not as display
        /// text directly.
        /// </summary>
        [JsonProperty(PropertyName = "nombre_estado")]
        public string NombreEstado { get; set; }

        [JsonProperty(PropertyName = "nombre_pais")]
        public string NombrePais { get; set; }

        [JsonProperty(PropertyName = "nombre_nota")]
        public string NombreNote { get; set; }

        /// <summary>
        /// The download row is considered only when this flag is true, whatever the other codes
        /// are.
        /// </summary>
        [JsonProperty(PropertyName = "countryLatam")]
        public bool CountryLatam { get; set; }

        [JsonProperty(PropertyName = "networkLatam")]
        public bool NetworkLatam { get; set; }
    }
}
