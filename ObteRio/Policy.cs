/*
 * Models one insurance policy record that arrives as JSON and is deserialized with
 * Newtonsoft.Json, along with small typed holders for riders, members, beneficiaries and a
 * payment. Scalar fields bind through their JsonProperty names. Riders, members and beneficiaries
 * arrive as arrays of RalsavoDictionary and become PolicyRider, PolicyMember and PolicyBeneficiary
 * objects only when Rider(), Members() or Beneficiario() is called, each building a new list from
 * the current array. isActive() and Language derive answers from BillStatus and Lang. PolicyPay
 * works in the other direction, flattening payment values into key/value pairs for a form.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
namespace ObteRio
{
    public class Policy
    {
        /// <summary>
        /// The PropertyName string, not the C# property name, decides which JSON key fills each
        /// property. Renaming a property keeps deserialization working, but changing a PropertyName
        /// string silently stops that field from binding.
        /// </summary>
        [JsonProperty(PropertyName = "policy_number")]
        public string PolicyNumber { set; get; }
 
        /// <summary>
        /// Declared as int, so the JSON value must be a number or a numeric string. When the key is
        /// absent, the property keeps its default of 0.
        /// </summary>
        [JsonProperty(PropertyName = "members")]
        public int NumberMembers { set; get; }

        [JsonProperty(PropertyName = "coverage")]
        public string Coverage { set; get; }

        [JsonProperty(PropertyName = "agent_name")]
        public string AgentName { set; get; }

        /// <summary>
        /// Dates stay as the raw strings the source sends and nothing here parses them. The
        /// *_formated properties further down are bound from their own JSON keys and are not
        /// computed from these.
        /// </summary>
        [JsonProperty(PropertyName = "effective_date")]
        public string EffectiveDate { set; get; }

        /// <summary>
        /// isActive() reads only this field. A missing key leaves it 0, which isActive() treats as
        /// not active.
        /// </summary>
        [JsonProperty(PropertyName = "bill_status")]
        public int BillStatus { set; get; }

        [JsonProperty(PropertyName = "bill_mode")]
        public int BillMode { set; get; }

        [JsonProperty(PropertyName = "description")]
        public string Description { set; get; }

        [JsonProperty(PropertyName = "plan")]
        public string Plan { set; get; }

        [JsonProperty(PropertyName = "option")]
        public string Option { set; get; }

        [JsonProperty(PropertyName = "client_name")]
        public string ClientName { set; get; }

        [JsonProperty(PropertyName = "client_age")]
        public int ClientAge { set; get; }

        [JsonProperty(PropertyName = "renewal_date")]
        public string RenewalDate { set; get; }

        [JsonProperty(PropertyName = "client_email")]
        public string ClientEmail { set; get; }

        [JsonProperty(PropertyName = "country")]
        public string Country { set; get; }

        /// <summary>
        /// Another int-typed field, so an absent key gives 0 rather than null, unlike the string
        /// fields around it.
        /// </summary>
        [JsonProperty(PropertyName = "state_of_app")]
        public int StateOfApp { set; get; }

        [JsonProperty(PropertyName = "birth_date")]
        public string BirthDate { set; get; }

        /// <summary>
        /// The JSON key "annual" binds here whatever the property's spelling. The same holds for
        /// "quarterly" on Quaterly and "issue_date" on IssuteDate, so code must read these through
        /// the property names as written.
        /// </summary>
        [JsonProperty(PropertyName = "annual")]
        public string Anuual { set; get; }

        [JsonProperty(PropertyName = "quarterly")]
        public string Quaterly { set; get; }

        [JsonProperty(PropertyName = "semiannual")]
        public string Semiannual { set; get; }

        [JsonProperty(PropertyName = "monthly")]
        public string Monthly { set; get; }

        [JsonProperty(PropertyName = "paid_to_date")]
        public string PaidToDate { set; get; }

        [JsonProperty(PropertyName = "month_paid_date")]
        public int MonthPaidDate { set; get; }

        [JsonProperty(PropertyName = "organ_transplant")]
        public string OrganTransplant { set; get; }

        [JsonProperty(PropertyName = "maternity")]
        public string Maternity { set; get; }

        [JsonProperty(PropertyName = "term_life_100k")]
        public string TermLife100k { set; get; }

        [JsonProperty(PropertyName = "term_life_50k")]
        public string TermLife50k { set; get; }

        [JsonProperty(PropertyName = "preventive_wellness")]
        public string PreventiveWellness { set; get; }

        /// <summary>
        /// Only read by Language, which turns this code into a language word.
        /// </summary>
        [JsonProperty(PropertyName = "lang")]
        public string Lang { set; get; }

        [JsonProperty(PropertyName = "application_date")]
        public string ApplicationDate { set; get; }

        [JsonProperty(PropertyName = "admin")]
        public string Admin { set; get; }

        [JsonProperty(PropertyName = "history_date")]
        public string HistoryDate { set; get; }

        [JsonProperty(PropertyName = "issue_date")]
        public string IssuteDate { set; get; }

        [JsonProperty(PropertyName = "application_type")]
        public string ApplicationType { set; get; }

        [JsonProperty(PropertyName = "deductible_inside")]
        public string DeductibleInside { set; get; }

        [JsonProperty(PropertyName = "deductible_outside")]
        public string DeductibleOutside { set; get; }

        [JsonProperty(PropertyName = "last_paid_date")]
        public string LastPaidDate { set; get; }

        [JsonProperty(PropertyName = "inception_date")]
        public string InceptionDate { set; get; }

        /// <summary>
        /// Some JSON keys are Spanish while their properties are English or mixed.
        /// Cobertura_no_medica fills NonMedical and cancelacion_de_viaje fills TripCancellation, so
        /// search by PropertyName when tracing a field back to its source.
        /// </summary>
        [JsonProperty(PropertyName = "pais_poliza")]
        public string PaisPoliza { set; get; }

        [JsonProperty(PropertyName = "direccion_titular")]
        public string DireccionTitular { set; get; }

        [JsonProperty(PropertyName = "telefono")]
        public string Telefono { set; get; }

        [JsonProperty(PropertyName = "celular")]
        public string Celular { set; get; }

        [JsonProperty(PropertyName = "first_transaction_date")]
        public string FirstTransactionDate { set; get; }

        [JsonProperty(PropertyName = "policy_fee")]
        public string PolicyFee { set; get; }

        [JsonProperty(PropertyName = "compania")]
        public string Compania { set; get; }

        [JsonProperty(PropertyName = "special_billing_number")]
        public string SpecialBillingNumber { set; get; }

        [JsonProperty(PropertyName = "group_name")]
        public string GroupName { set; get; }

        [JsonProperty(PropertyName = "entry_date")]
        public string EntryDate { set; get; }

        [JsonProperty(PropertyName = "joined_date")]
        public string JoinedDate { set; get; }

        [JsonProperty(PropertyName = "exclusion_usa")]
        public string ExclusionUSA { set; get; }

        [JsonProperty(PropertyName = "web_plan_description")]
        public string WebPlanDescription { set; get; }

        [JsonProperty(PropertyName = "bill_mode_description")]
        public string BillModeDescription { set; get; }

        [JsonProperty(PropertyName = "annualized_premium")]
        public string AnnualizedPremium { set; get; }

        [JsonProperty(PropertyName = "effective_date_formated")]
        public string EffectiveDateFormated { set; get; }

        [JsonProperty(PropertyName = "renewal_date_formated")]
        public string RenewalDateFormated { set; get; }

        [JsonProperty(PropertyName = "paid_to_date_formated")]
        public string PaidToDateFormated { set; get; }

        [JsonProperty(PropertyName = "history_date_formated")]
        public string HistoryDateFormated { set; get; }

        [JsonProperty(PropertyName = "issue_date_formated")]
        public string IssueDateFormated { set; get; }

        [JsonProperty(PropertyName = "last_paid_date_formated")]
        public string LastPaidDateFormated { set; get; }

        [JsonProperty(PropertyName = "tipo_grupo")]
        public string TipoGrupo { set; get; }

        [JsonProperty(PropertyName = "extendedEvacuation")]
        public string ExtendedEvacuation { set; get; }

        [JsonProperty(PropertyName = "nonEmergencyEvacuation")]
        public string NonEmergencyEvacuation { set; get; }

        [JsonProperty(PropertyName = "wellnessOptical")]
        public string WellnessOptical { set; get; }

        [JsonProperty(PropertyName = "outPatient")]
        public string OutPatient { set; get; }

        [JsonProperty(PropertyName = "usCoverage")]
        public string UsCoverage { set; get; }

        [JsonProperty(PropertyName = "lifetime")]
        public string Lifetime { set; get; }

        [JsonProperty(PropertyName = "personalAccident")]
        public string PersonalAccident { set; get; }
        
        [JsonProperty(PropertyName = "discount_percent")]
        public string DiscountPercent { set; get; }

        [JsonProperty(PropertyName = "discount_annual")]
        public string DiscountAnnual { set; get; }

        [JsonProperty(PropertyName = "discount_semiannual")]
        public string DiscountSemiAnnual { set; get; }

        [JsonProperty(PropertyName = "discount_quarterly")]
        public string DiscountQuarterly { set; get; }

        [JsonProperty(PropertyName = "discount_monthly")]
        public string DiscountMonthly { set; get; }

        [JsonProperty(PropertyName = "prima_anualizada_actual")]
        public string PrimaAnualizadaActual { set; get; }

        [JsonProperty(PropertyName = "iso_num")]
        public string IsoNum { set; get; }

        /// <summary>
        /// These arrays stay loosely typed, so any keys the source adds are kept after
        /// deserialization. Integrantes, Beneficiarios and Riders have typed conversions in this
        /// class. The other dictionary arrays (payments, billings, cards, cheques, recurring
        /// payments) have none here and are read by indexing the dictionaries directly.
        /// </summary>
        [JsonProperty(PropertyName = "integrantes")]
        public RalsavoDictionary<string, Object>[] Integrantes { set; get; }

        [JsonProperty(PropertyName = "beneficiario_poliza")]
        public RalsavoDictionary<string, Object>[] Beneficiarios { set; get; }

        [JsonProperty(PropertyName = "pagos_ussi")]
        public RalsavoDictionary<string, Object>[] PagosUssi { set; get; }

        [JsonProperty(PropertyName = "facturacion_electronica")]
        public RalsavoDictionary<string, Object>[] Billings { set; get; }

        /// <summary>
        /// Unlike the dictionary arrays, these bind straight to typed classes, so their shape is
        /// fixed by those classes' own JSON mappings.
        /// </summary>
        [JsonProperty(PropertyName = "exclusiones")]
        public PolicyExclusion[] Exclusiones { set; get; }

        [JsonProperty(PropertyName = "enmiendas")]
        public PolicyAmendament[] Enmiendas { set; get; }

        [JsonProperty(PropertyName = "enmiendas_by_person_result")]
        public PolicyAmendamentByPerson[] EnmiendasByPersonResult { set; get; }

        [JsonProperty(PropertyName = "tarjetas")]
        public RalsavoDictionary<string, Object>[] Tarjetas { set; get; }

        [JsonProperty(PropertyName = "cheques")]
        public RalsavoDictionary<string, Object>[] Cheques { set; get; }

        [JsonProperty(PropertyName = "recurring_payments")]
        public RalsavoDictionary<string, Object>[] RecurringPayments { set; get; }

        [JsonProperty(PropertyName = "agency_name")]
        public string AgencyName { set; get; }

        [JsonProperty(PropertyName = "aviso_prima")]
        public string AvisoPrima { set; get; }

        [JsonProperty(PropertyName = "can_pay")]
        public string CanPay { set; get; }

        [JsonProperty(PropertyName = "admin_fee_adapted")]
        public string AdminFeeAdapted { set; get; }

        [JsonProperty(PropertyName = "end_coverage")]
        public string EndCoverage { set; get; }

        [JsonProperty(PropertyName = "end_coverage_formated")]
        public string EndCoverageFormated { set; get; }

        [JsonProperty(PropertyName = "cobertura_no_medica")]
        public string NonMedical { set; get; }

        [JsonProperty(PropertyName = "cancelacion_de_viaje")]
        public string TripCancellation { set; get; }

        [JsonProperty(PropertyName = "anexo_plus")]
        public string AnexoPlus { set; get; }

        [JsonProperty(PropertyName = "pais_destino")]
        public string PaisDestino { set; get; }

        [JsonProperty(PropertyName = "total_extensiones")]
        public string TotalExtensiones { set; get; }

        /// <summary>
        /// Bound from the JSON key "extension_travel", not "extensiones".
        /// </summary>
        [JsonProperty(PropertyName = "extension_travel")]
        public PolicyExtension[] Extensiones { set; get; }

        [JsonProperty(PropertyName = "ext_maternity")]
        public string ExtMaternity { set; get; }

        [JsonProperty(PropertyName = "anio_poliza_fechas")]
        public PolicyYear[] PolicyYear { set; get; }

        [JsonProperty(PropertyName = "riders")]
        public RalsavoDictionary<string, Object>[] Riders { set; get; }

        [JsonProperty(PropertyName = "id_policy_aetna")]
        public string IdPolicyAetna { set; get; }

        /// <summary>
        /// Boolean fields. An absent key leaves them false, so false cannot tell "not validated"
        /// apart from "not sent".
        /// </summary>
        [JsonProperty(PropertyName = "VerusRx_planes_validate")]
        public Boolean VerusRxPlanesValidate { set; get; }

        [JsonProperty(PropertyName = "VerusRx_amendments_validate")]
        public Boolean VerusRxAmendmentsValidate { set; get; }

        public bool isActive()
        {
            // Values 1, 2 and 3 are active; everything else is not. For example, BillStatus 2
            // returns true, while 4, 0 or a negative value return false.
            if (this.BillStatus == 3 || this.BillStatus == 2 || this.BillStatus == 1) {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Has no setter and no JsonProperty, so deserialization ignores it. Serializing a Policy
        /// with Newtonsoft still emits it under the name "Language", because it is a public getter.
        /// </summary>
        public string Language 
        {
            get
            {
                string language = "";
                // Matching is exact and case-sensitive, so "en" or "EN " fall through to spanish.
                // A null Lang also reaches default, because a C# string switch with no null case
                // sends null there. The result is therefore never the empty starting value.
                switch (this.Lang)
                {
                    case "EN":
                        language = "english";
                        break;
                    case "PT":
                        language = "portuguese";
                        break;
                    case "ES":
                    default:
                        language = "spanish";
                        break;
                }
                return language;
            }
        }

        /// <summary>
        /// Builds a new list on every call, one PolicyRider per dictionary in Riders and in array
        /// order. Nothing is cached, so a changed Riders array shows on the next call. Riders must
        /// be non-null: if the JSON lacks "riders", the property stays null and the foreach throws
        /// NullReferenceException. An empty array gives an empty list.
        /// </summary>
        public List<PolicyRider> Rider()
        {
            var riders = new List<PolicyRider>();
            foreach(var item in this.Riders)
            {
                // The RalsavoDictionary indexer returns null for missing keys, and "as string"
                // gives null for values that are not strings, such as numbers. Either way the
                // field ends up null rather than throwing.
                PolicyRider rider = new PolicyRider()
                {
                    Id = item["id"] as string,
                    Type = item["type"] as string,
                    ClientNumber = item["client_number"] as string,
                    Description = item["description"] as string,
                    Option = item["option"] as string,
                    BeginDate = item["begin_date"] as string,
                    EndDate = item["end_date"] as string,
                    Status = item["status"] as string,
                    BeginDateFormated = item["begin_date_formated"] as string,
                    EndDateFormated = item["end_date_formated"] as string,
                    RiderText = item["rider_text"] as string,
                    RiderTextLang = item["rider_text_lang"] as string,
                    RiderOption = item["rider_option"] as string
                };
                riders.Add(rider);
            }
            return riders;
        }

        /// <summary>
        /// Same pattern as Rider(), over Integrantes, and it has the same non-null requirement for
        /// the array. Member BillStatus and Age are strings here, unlike Policy's int BillStatus.
        /// </summary>
        public List<PolicyMember> Members()
        {
            var members = new List<PolicyMember>();
            foreach (var item in this.Integrantes)
            {
                // Name comes from "nombres" and LastName from "apellidos". ClientName is copied
                // separately from "client_name" and is not built from those two. If the source
                // sends bill_status or age as JSON numbers, those fields end up null, so compare
                // them as strings such as "1", never as numbers.
                PolicyMember member = new PolicyMember()
                {
                    AgentNumber = item["agent_number"] as string,
                    PolicyNumber = item["policy_number"] as string,
                    ClientNumber = item["client_number"] as string,
                    ClientName = item["client_name"] as string,
                    Name = item["nombres"] as string,
                    LastName = item["apellidos"] as string,
                    SegmentCode = item["segment_code"] as string,
                    Gender = item["gender"] as string,
                    BillStatus = item["bill_status"] as string,
                    BirthDate = item["birth_date"] as string,
                    EndDate = item["end_date"] as string,
                    EffectiveDate = item["effective_date"] as string,
                    BeginDateFormated = item["begin_date_formated"] as string,
                    EndDateFormated = item["end_date_formated"] as string,
                    BirthDateFormated = item["birth_date_formated"] as string,
                    PaisResidencia = item["pais_residencia"] as string,
                    Age = item["age"] as string,
                    IdClientAetna = item["id_client_aetna"] as string
                };
                members.Add(member);
            }
            return members;
        }

        /// <summary>
        /// Same pattern over Beneficiarios. Because each call creates new objects, edits to a
        /// returned PolicyBeneficiary do not flow back into the Beneficiarios dictionaries.
        /// </summary>
        public List<PolicyBeneficiary> Beneficiario()
        {
            var beneficiarios = new List<PolicyBeneficiary>();
            foreach (var item in this.Beneficiarios)
            {
                // Percentage is copied as the raw string. Callers that need arithmetic on shares
                // must parse it themselves.
                PolicyBeneficiary beneficiario = new PolicyBeneficiary()
                {
                    Id = item["id"] as string,
                    ClientNumber = item["client_number"] as string,
                    PolicyNumber = item["policy_number"] as string,
                    FirstName = item["first_name"] as string,
                    LastName = item["last_name"] as string,
                    BirthDay = item["birth_day"] as string,
                    Relationship = item["relationship"] as string,
                    BeneficiaryType = item["beneficiary_type"] as string,
                    MemberType = item["member_type"] as string,
                    DocumentType = item["document_type"] as string,
                    DocumentNumber = item["document_number"] as string,
                    Percentage = item["percentage"] as string,
                    Estado = item["estado"] as string,
                    BirthDayFormated = item["birth_day_formated"] as string
                };
                beneficiarios.Add(beneficiario);
            }
            return beneficiarios;
        }
    }

    /// <summary>
    /// Plain holder filled by Beneficiario(). It carries no JSON attributes, so serializing it with
    /// Newtonsoft would use the C# property names as keys.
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
    /// Plain string holder with no attributes or methods. None of Policy's conversion methods
    /// produce it.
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
    /// Every value is a string, including the amount and flags such as IsRenovacion. Formatting
    /// amounts and flag values is up to whoever sets them before Fields() is called.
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
            // Returns a new list on every call with 11 pairs in fixed order. Properties left null
            // still appear as pairs carrying a null value rather than being dropped, so a caller
            // sees every key each time.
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

    /// <summary>
    /// Target type of Rider(). All its properties are strings because Rider() fills each one with
    /// "as string".
    /// </summary>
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
