/*
 * Extends RenewalValidation with the renewed plan's details. All values are read from JSON through
 * Json.NET attributes into private setters, so they come only from deserialization. Dates and
 * premiums stay strings as received, and only the two flags are booleans.
 */
using Newtonsoft.Json;

namespace ObteRio
{
    /// <summary>
    /// The policy's coming renewal: the renewal screen's flags (RenewalValidation), the renewed
    /// plan and its premiums.
    /// </summary>
    public class PreRenewal : RenewalValidation
    {
        [JsonProperty(PropertyName = "is_bahamas")]
        public bool IsBahamas { get; private set; }

        [JsonProperty(PropertyName = "issuer_code")]
        public string IssuerCode { get; private set; }

        [JsonProperty(PropertyName = "plan")]
        public string Plan { get; private set; }

        [JsonProperty(PropertyName = "option")]
        public string Option { get; private set; }

        [JsonProperty(PropertyName = "country")]
        public string Country { get; private set; }

        /// <summary>
        /// Both dates arrive already formatted as text and are not parsed here.
        /// </summary>
        [JsonProperty(PropertyName = "effective_date_formated")]
        public string EffectiveDateFormated { get; private set; }

        [JsonProperty(PropertyName = "renewal_date_formated")]
        public string RenewalDateFormated { get; private set; }

        /// <summary>
        /// Months per installment: "12", "6", "3" or "1".
        /// </summary>
        [JsonProperty(PropertyName = "bill_mode")]
        public string BillMode { get; private set; }

        /// <summary>
        /// The billing status is kept as raw text with no mapping to codes.
        /// </summary>
        [JsonProperty(PropertyName = "bill_status")]
        public string BillStatus { get; private set; }

        /// <summary>
        /// The current premium without tax for the renewal, as a string with no arithmetic done
        /// here.
        /// </summary>
        [JsonProperty(PropertyName = "prima_corriente_sin_impuesto_renovacion_eva")]
        public string PrimaCorrienteSinImpuestoRenovacionEVA { get; private set; }

        /// <summary>
        /// The annualized premium without tax for the renewal, as a string.
        /// </summary>
        [JsonProperty(PropertyName = "prima_anualizada_sin_impuesto_renovacion_eva")]
        public string PrimaAnualizadaSinImpuestoRenovacionEVA { get; private set; }

        /// <summary>
        /// The renewal premium with the policy fee, as an en-US number.
        /// </summary>
        [JsonProperty(PropertyName = "prima_with_fee")]
        public string PrimaWithFee { get; private set; }

        /// <summary>
        /// A JSON boolean, so a missing key leaves it false.
        /// </summary>
        [JsonProperty(PropertyName = "msg_notify_renewal_pay")]
        public bool MsgNotifyRenewalPay { get; private set; }
    }
}
