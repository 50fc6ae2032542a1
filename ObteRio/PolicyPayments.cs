using Newtonsoft.Json;

namespace ObteRio
{
    /// <summary>
    /// One page of a period's payments: TotalPaymemts counts all the period's payments and
    /// Pagination is that count divided by the page size of 10.
    /// </summary>
    public class PolicyPayments
    {
        [JsonProperty(PropertyName = "total_payments")]
        public int TotalPaymemts { get; private set; }

        [JsonProperty(PropertyName = "pagination")]
        public string Pagination { get; private set; }

        [JsonProperty(PropertyName = "payments")]
        public RalsavoDictionary<string, object>[] Payments { get; private set; }
    }

    public class PolicyHistoricPayment
    {
        public string PaymentType { get; set; }
        public string PostedDate { get; set; }
        public string TotalAmount { get; set; }
        public string TransactionId { get; set; }
        public string StatusTransaction { get; set; }
        public string StatusId { get; set; }
        public string StatusText { get; set; }
    }
}
