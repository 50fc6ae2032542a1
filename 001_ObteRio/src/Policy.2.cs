using System.Collections.Generic;

namespace ObteRio
{
    /// <summary>
    /// Every field, including Percentage and the birth dates, is kept as text. Nothing is parsed
    /// here, so arithmetic or date logic must convert first. With no JsonProperty attributes, JSON
    /// keys bind by property name.
    /// </summary>
    public class PolicyBeneficiary
    {
        public string Id { get; set; }
        public string ClientNumber { get; set; }
        public string PolicyNumber { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string BirthDay { get; set; }
        public string Relationship { get; set; }
        public string BeneficiaryType { get; set; }
        public string MemberType { get; set; }
        public string DocumentType { get; set; }
        public string DocumentNumber { get; set; }
        public string Percentage { get; set; }
        public string Estado { get; set; }
        public string BirthDayFormated { get; set; }
    }

    /// <summary>
    /// BirthDateFormated and EndDateFormated sit beside the raw dates. Nothing here keeps each pair
    /// in step, so setting one does not update the other.
    /// </summary>
    public class PolicyMemberRenew
    {
        public string Apellidos { get; set; }
        public string Gender { get; set; }
        public string AgentNumber { get; set; }
        public string BirthDate { get; set; }
        public string BeginDate { get; set; }
        public string EndDate { get; set; }
        public string BillStatus { get; set; }
        public string SegmentCode { get; set; }
        public string Nombres { get; set; }
        public string Nacionalidad { get; set; }
        public string MaritalStatus { get; set; }
        public string PolicyNumber { get; set; }
        public string EffectiveDate { get; set; }
        public string ClientName { get; set; }
        public string BirthDateFormated { get; set; }
        public string EndDateFormated { get; set; }
    }

    /// <summary>
    /// IsRenovacion, IsDobleRenovacion and RenovacionActiva are strings, not bools, so callers
    /// compare their text.
    /// </summary>
    public class PolicyPay
    {
        public string PolicyNumber { get; set; }
        public string NombreTitular { get; set; }
        public string AmountPay { get; set; }
        public string Email { get; set; }
        public string PaymentMethod { get; set; }
        public string BalancePendiente { get; set; }
        public string StatusBalance { get; set; }
        public string IsRenovacion { get; set; }
        public string IsDobleRenovacion { get; set; }
        public string RenovacionActiva { get; set; }
        public string IssuerCode { get; set; }

        /// <summary>
        /// The payment's form fields, to which the card or electronic-check form adds its own.
        /// </summary>
        public List<KeyValuePair<string, string>> Fields()
        {
            return new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("policy_number", PolicyNumber),
                new KeyValuePair<string, string>("nombre_titular", NombreTitular),
                new KeyValuePair<string, string>("amount_pay", AmountPay),
                new KeyValuePair<string, string>("email", Email),
                new KeyValuePair<string, string>("payment_method", PaymentMethod),
                new KeyValuePair<string, string>("balance_pendiente", BalancePendiente),
                new KeyValuePair<string, string>("status_balance", StatusBalance),
                new KeyValuePair<string, string>("is_renovacion", IsRenovacion),
                new KeyValuePair<string, string>("is_doble_renovacion", IsDobleRenovacion),
                new KeyValuePair<string, string>("renovacion_activa", RenovacionActiva),
                new KeyValuePair<string, string>("issuer_code", IssuerCode)
            };
        }
    }

    public class PolicyRider
    {
        public string Id { get; set; }
        public string Type { get; set; }
        public string ClientNumber { get; set; }
        public string Description { get; set; }
        public string Option { get; set; }
        public string BeginDate { get; set; }
        public string EndDate { get; set; }
        public string Status { get; set; }
        public string BeginDateFormated { get; set; }
        public string EndDateFormated { get; set; }
        public string RiderText { get; set; }
        public string RiderTextLang { get; set; }
        public string RiderOption { get; set; }
    }
}
