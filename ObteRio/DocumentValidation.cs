/*
 * Holds yes/no flags, one per policy document such as letters, annexes, cards and the last payment
 * receipt, which are filled only by Json.NET from the snake_case key named on each property.
 */
using Newtonsoft.Json;

namespace ObteRio
{
    public class DocumentValidation
    {
        /// <summary>
        /// Setters are private, so outside code can only read these flags, but Json.NET still
        /// writes them because each property carries JsonProperty. A key absent from the payload
        /// leaves its flag at the default false.
        /// </summary>
        [JsonProperty("carta_bienvenida")]
        public bool CartaBienvenida { get; private set; }

        [JsonProperty("carta_asegurabilidad")]
        public bool CartaAsegurabilidad { get; private set; }

        [JsonProperty("carta_covid")]
        public bool CartaCovid { get; private set; }

        [JsonProperty("certificado_cobertura")]
        public bool CertificadoCobertura { get; private set; }
        
        [JsonProperty("nota_aclaratoria")]
        public bool NotaAclaratoria { get; private set; }

        [JsonProperty("aviso_prima")]
        public bool AvisoPrima { get; private set; }

        [JsonProperty("contrato")]
        public bool Contrato { get; private set; }

        /// <summary>
        /// Keys here mix cases, as in anexo_A, and the attribute string rather than the property
        /// name is what must match the payload.
        /// </summary>
        [JsonProperty("anexo_A")]
        public bool Anexo_A { get; private set; }

        [JsonProperty("anexo_B")]
        public bool Anexo_B { get; private set; }

        [JsonProperty("anexo_C")]
        public bool Anexo_C { get; private set; }

        [JsonProperty("apendice_1")]
        public bool Apendice_1 { get; private set; }

        [JsonProperty("anexo_cobertura_plus")]
        public bool AnexoCoberturaPlus { get; private set; }

        [JsonProperty("tarjeta_membresia")]
        public bool TarjetaMembresia { get; private set; }

        [JsonProperty("tarjeta_usa_convenience")]
        public bool TarjetaUSAConvenience { get; private set; }

        [JsonProperty("ultimo_recibo_pago")]
        public bool UltimoReciboPago { get; private set; }

        [JsonProperty("id_card_app")]
        public bool IdCardApp { get; private set; }
    }
}
