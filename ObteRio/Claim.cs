/*
 * Maps one claim as Newtonsoft.Json reads it. Unlike most records here, its setters are public, so
 * code can also fill or change a Claim after reading. Every value, amounts and dates included, is
 * a string, so any sum or date comparison must parse first. Several keys match those of PolicyEob,
 * so the same server data can feed either class.
 */
using Newtonsoft.Json;

namespace ObteRio
{
    public class Claim
    {
        [JsonProperty(PropertyName = "numero_reclamo")]
        public string ClaimNumber { get; set; }

        [JsonProperty(PropertyName = "numero_factura")]
        public string BillNumber { get; set; }

        [JsonProperty(PropertyName = "nombre_proveedor")]
        public string ProviderName { get; set; }

        [JsonProperty(PropertyName = "dias_servicio_desde")]
        public string ServiceDateFrom { get; set; }

        [JsonProperty(PropertyName = "dias_servicio_hasta")]
        public string ServiceDateTo { get; set; }

        [JsonProperty(PropertyName = "monto_facturado")]
        public string BilledAmount { get; set; }

        [JsonProperty(PropertyName = "cantidad_no_elegible")]
        public string AmountNotIneligible { get; set; }

        [JsonProperty(PropertyName = "monto_deducible")]
        public string DeductibleAmount { get; set; }

        [JsonProperty(PropertyName = "monto_pagado")]
        public string PaidAmount { get; set; }

        [JsonProperty(PropertyName = "status")]
        public string Status { get; set; }

        [JsonProperty(PropertyName = "tipo_reclamo")]
        public string ClaimType { get; set; }
        
        [JsonProperty(PropertyName = "tipo_pago")]
        public string PaymentType { get; set; }

        [JsonProperty(PropertyName = "client_name")]
        public string ClientName { get; set; }

        /// <summary>
        /// StatusPendiente and StatusPendienteVal come from two separate keys; nothing here links
        /// them.
        /// </summary>
        [JsonProperty(PropertyName = "status_pendiente")]
        public string StatusPendiente { get; set; }

        [JsonProperty(PropertyName = "status_pendiente_val")]
        public string StatusPendienteVal { get; set; }

        [JsonProperty(PropertyName = "codigo")]
        public string Codigo { get; set; }

        /// <summary>
        /// A second status value under its own key, independent of Status.
        /// </summary>
        [JsonProperty(PropertyName = "status2")]
        public string Status2 { get; set; }

        [JsonProperty(PropertyName = "red")]
        public string Red { get; set; }

        [JsonProperty(PropertyName = "download")]
        public string Download { get; set; }

        /// <summary>
        /// The key has a trailing underscore, and PolicyEob maps the same key, so a server rename
        /// would need both changed.
        /// </summary>
        [JsonProperty(PropertyName = "venezuela_")]
        public string Venezuela_ { get; set; }

        [JsonProperty(PropertyName = "fecha_recibido")]
        public string ReceivedDate { get; set; }

        [JsonProperty(PropertyName = "codigo_descripcion")]
        public string CodigoDescripcion { get; set; }

        [JsonProperty(PropertyName = "otra_moneda")]
        public string OtraMoneda { get; set; }
    }
}
