/*
 * Groups the named documents of a policy, each bound by Newtonsoft.Json to a fixed snake_case JSON
 * key. Because the setters are private, the JsonProperty attribute is what lets Json.NET fill them
 * during deserialization, and code outside the class can only read them. If a key is missing from
 * the JSON, its property stays null. Each entry is a Document, so its label follows the current
 * language and its Download value is what gets sent to fetch the file.
 */
using Newtonsoft.Json;
namespace ObteRio
{
    public class Documents
    {
        /// <summary>
        /// The JSON key, not the C# property name, decides which entry fills each property, so
        /// renaming a property does not change the mapping, but renaming a key does.
        /// </summary>
        [JsonProperty(PropertyName = "carta_bienvenida")]
        public Document CartaBienvenida { get;private set; }
        [JsonProperty(PropertyName = "carta_asegurabilidad")]
        public Document CartaAsegurabilidad { get;private set; }
        [JsonProperty(PropertyName = "carta_covid")]
        public Document CartaCovid { get;private set; }
        [JsonProperty(PropertyName = "certificado_cobertura")]
        public Document CertificadoCobertura { get;private set; }
        [JsonProperty(PropertyName = "certificado_seguro")]
        public Document CertificadoSeguro { get; private set; }
        [JsonProperty(PropertyName = "nota_aclaratoria")]
        public Document NotaAclaratoria {  get; private set; }
        [JsonProperty(PropertyName = "carta_renovacion")]
        public Document CartaRenovacion { get; private set; }
        [JsonProperty(PropertyName = "anexo_a")]
        public Document AnexoA { get; private set; }
        [JsonProperty(PropertyName = "anexo_b")]
        public Document AnexoB { get; private set; }
        [JsonProperty(PropertyName = "anexo_c")]
        public Document AnexoC { get; private set; }
        [JsonProperty(PropertyName = "contrato")]
        public Document Contrato { get; private set; }
        [JsonProperty(PropertyName = "anexo_cp")]
        public Document AnexoCP { get; private set; }
        [JsonProperty(PropertyName = "tarjeta_cobertura")]
        public Document TarjetaCobertura { get; private set; }

        /// <summary>
        /// Entries can be added by pairing a new key with a Document property in the same way,
        /// without any other change here.
        /// </summary>
        [JsonProperty(PropertyName = "tarjeta_usa_convenience")]
        public Document TarjetaUSAConvenience { get; private set; }

        [JsonProperty(PropertyName = "recibo_ultimo_pago")]
        public Document ReciboUltimoPago { get; private set; }

        [JsonProperty(PropertyName = "aceptacion_solicitud_transferencia")]
        public Document AceptacionSolicitudTransferencia { get; private set; }
    }
}
