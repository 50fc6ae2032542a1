/*
 * Plain data holder for one insured member. Every value is a string, including age and the dates,
 * which come in both raw and formatted forms. Nothing here parses, checks or links them, so
 * callers must convert values themselves.
 */
namespace ObteRio
{
    /// <summary>
    /// One insured member of a policy, as the policy's "integrantes" entries give it.
    /// </summary>
    public class PolicyMember
    {
        public string AgentNumber { get; set; }
        public string PolicyNumber { get; set; }
        public string ClientNumber { get; set; }
        public string ClientName { get; set; }
        public string Name { get; set; }
        public string LastName { get; set; }
        public string SegmentCode { get; set; }
        public string Gender { get; set; }
        public string BillStatus { get; set; }
        /// <summary>
        /// BirthDate and BirthDateFormated are separate strings, and nothing here keeps them in
        /// step.
        /// </summary>
        public string BirthDate { get; set; }
        public string EndDate { get; set; }
        public string EffectiveDate { get; set; }
        public string BeginDateFormated { get; set; }
        public string EndDateFormated { get; set; }
        public string BirthDateFormated { get; set; }
        public string PaisResidencia { get; set; }
        /// <summary>
        /// Age is text, so comparing or sorting it needs a numeric conversion first.
        /// </summary>
        public string Age { get; set; }
        public string IdClientAetna { get; set; }
        public string Passport { get; set; }
    }
}
