/*
 * Shapes of the policy balance response. Json.NET fills AmountBalanceEva's three arrays of untyped
 * rows from the "data", "data2" and "data3" keys. The other three classes are plain settable types
 * for a balance row, a credit row and a modification row.
 */
using Newtonsoft.Json;

namespace ObteRio
{
    /// <summary>
    /// The policy's balance as rows of dotted keys: Data holds the balances, Data2 the pending
    /// modifications and Data3 the credits.
    /// </summary>
    public class AmountBalanceEva
    {
        /// <summary>
        /// The setter is private, yet Json.NET still assigns it because the property carries
        /// JsonProperty. Code outside the class can only read the array.
        /// </summary>
        [JsonProperty(PropertyName = "data")]
        public RalsavoDictionary<string, object>[] Data { get; private set; }

        [JsonProperty(PropertyName = "data2")]
        public RalsavoDictionary<string, object>[] Data2 { get; private set; }

        [JsonProperty(PropertyName = "data3")]
        public RalsavoDictionary<string, object>[] Data3 { get; private set; }
    }

    /// <summary>
    /// Has the same members as AmountBalanceCredit except IssuerId, which is a string here and a
    /// long there, so values can't be copied across without conversion.
    /// </summary>
    public class AmountBalanceData
    {
        public string Amount { get; set; }
        public string StatusDescription { get; set; }
        public long Version { get; set; }
        public string AmountBalance { get; set; }
        public string BeginDate { get; set; }
        public long BillModeId { get; set; }
        public string AmountPaid { get; set; }
        public string BillStatusId { get; set; }
        public string CompanyNamme { get; set; }
        public string IssuerId { get; set; }
        public long Id { get; set; }
        public string CreditAmount { get; set; }
        public long paymentNumber { get; set; }
        public long StatusId { get; set; }
    }

    public class AmountBalanceCredit
    {
        public string Amount { get; set; }
        public string StatusDescription { get; set; }
        public long Version { get; set; }
        public string AmountBalance { get; set; }
        public string BeginDate { get; set; }
        public long BillModeId { get; set; }
        public string AmountPaid { get; set; }
        public string BillStatusId { get; set; }
        public string CompanyNamme { get; set; }
        public long IssuerId { get; set; }
        public long Id { get; set; }
        public string CreditAmount { get; set; }
        public long paymentNumber { get; set; }
        public long StatusId { get; set; }
    }

    /// <summary>
    /// Unlike the two classes above it carries no amounts. A row is told apart by Id, Version,
    /// policy number and issuer, with numeric codes for its status and type.
    /// </summary>
    public class AmountBalanceModification
    {
        public long StatusModification { get; set; }
        public long Id { get; set; }
        public string IssuerCompanyName { get; set; }
        public long IssuerId { get; set; }
        public long Version { get; set; }
        public long TypeModification { get; set; }
        public string PolicyNumber { get; set; }
    }
}
