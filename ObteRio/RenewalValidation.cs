/*
 * Holds visibility and enablement flags for renewal views, online payment and send buttons, which
 * are set only through Json.NET from the key on each property, and a missing key leaves the flag
 * false.
 */
using Newtonsoft.Json;

namespace ObteRio
{
    public class RenewalValidation
    {
        [JsonProperty("renewal_information_view_visible")]
        public bool RenewalInformationViewVisible { get; private set; }


        [JsonProperty("renovaciones_vgii_visible")]
        public bool RenovacionesVGIIVisible { get; private set; }


        [JsonProperty("pago_online_visible")]
        public bool PagoOnlineVisible { get; private set; }

        [JsonProperty("btn_envio_vgii")]
        public bool BtnEnvioVGII { get; private set; }

        [JsonProperty("btn_envio_vgsii")]
        public bool BtnEnvioVGSII { get; private set; }

        [JsonProperty("seguro_campesino_visible")]
        public bool SeguroCampesinoVisible { get; private set; }

        /// <summary>
        /// Binding follows the attribute key exactly as written, not the property name.
        /// </summary>
        [JsonProperty("intregrantes_renewal_visible")]
        public bool IntegrantesRenewalVisible { get; private set; }
    }
}
