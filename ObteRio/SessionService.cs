/*
 * Loads a user session from a token by fetching policy, documents, reference lists and other data
 * through the web service singleton, then checks the policy's billing status. Each result is
 * stored in a shared keyed dictionary. Access goes through the lazily created Instance, and
 * LoadSession must finish successfully before Content holds the session values. When a status
 * check rejects the policy, Content is emptied and a WebserviceException with a translated message
 * is thrown.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace ObteRio
{
    public class SessionService : ISessionService
    {
        private RalsavoDictionary<string, object> _content;
        /// <summary>
        /// Created on the first read of Instance and returned on every later read.
        /// </summary>
        private static ISessionService _instance;
        public bool ImBeautiful { get; set; }

        public bool IsFutureCancellation { get; set; }

        /// <summary>
        /// Keyed by fixed strings such as "jwt" and "policy"; values are typed as object, so
        /// readers cast them to the stored type.
        /// </summary>
        public RalsavoDictionary<string, object> Content
        {
            get { return _content; }
            private set { _content = value; }
        }

        public static ISessionService Instance
        {
            get
            {
                if(_instance == null)
                {
                    _instance = new SessionService();
                }

                return _instance;
            }
        }

        protected SessionService()
        {
            _content = new RalsavoDictionary<string,object>();
        }

        /// <summary>
        /// Returns false for a null or empty token without any web call, and true when all checks
        /// pass. Failures from the web calls or the status checks surface as exceptions from the
        /// awaited task.
        /// </summary>
        public async Task<bool> LoadSession(string jwt)
        {
          return await Task.Run(async () => {

                if(string.IsNullOrEmpty(jwt))
                {
                    return false;
                }

                ILanguageService languageService = LanguageService.Instance;
                IWebService webService = WebService.instance;

                
                    // Each request is awaited before the next one starts, so they run one after
                    // another.
                    Policy policy = await webService.Information(jwt);
                    Documents documents = await webService.Documents(jwt, languageService.Current);
                    Response agent = await webService.Agent(jwt);
                    Country[] countries = await webService.Countries(jwt);
                    Country[] countries_travel = await webService.CountriesTravel(jwt);
                    Currency[] currencies = await webService.Currencies(jwt);
                    Document[] planDocuments = await webService.PlanDocuments(jwt, languageService.Current);
                    Billing[] billingElectronic = await webService.GetElectronicBillig(jwt);
                    AmountBalanceEva amountBalanceEVA = await webService.AmountBalanceEVA(jwt);
                    ProviderSearch providerSearch = await webService.ProviderSearch(jwt, languageService.Current);
                    PolicyEob[] eobs = await webService.Eobs(jwt);
                    PreRenewal policyRenew = await webService.GetInformationRenewal(jwt, "");
                    string urlApi = await webService.ApiURL(jwt);
                    // Values are stored before validation, which is why each rejection below
                    // clears the dictionary.
                    Content["jwt"] = jwt;
                    Content["policy"] = policy;
                    Content["documents"] = documents;
                    Content["agent"] = agent.Data;
                    Content["countries"] = countries;
                    Content["currencies"] = currencies;
                    Content["countries_travel"] = countries_travel;
                    Content["plan_documents"] = planDocuments;
                    Content["electronic_billing"] = billingElectronic;
                    Content["getByPolicyEVA"] = amountBalanceEVA;
                    Content["searchProvider"] = providerSearch;
                    Content["eobs"] = eobs;
                    Content["url_api"] = urlApi;
                    Content["pre_renovaciones"] = policyRenew;

                    // Formatting and reparsing today's date drops the time of day, so the paid-to
                    // date is compared with midnight today.
                    string date = DateTime.Now.ToString("MM/dd/yyyy");

                    // A pending cancellation is flagged only when the status is 7, the paid-to
                    // date is after today, and the company code is neither 715 nor 780.
                    if (policy.BillStatus == 7 && DateTime.Parse(policy.PaidToDateFormated, CultureInfo.InvariantCulture) > DateTime.Parse(date, CultureInfo.InvariantCulture) && policy.Compania != "715" && policy.Compania!= "780")
                    {
                        IsFutureCancellation = true;
                    }
                    else
                    {
                        IsFutureCancellation = false;
                    }
                   

                  // For company 124 plans containing this text, only the CORPORATE variant with
                  // status 1, 3, 10 or 11 is accepted; every other such plan is rejected.
                  if(policy.Compania == "124" && policy.Plan.Contains("PRESTIGE VIP TPA"))
                {

                    if (policy.Plan.Contains("PRESTIGE VIP TPA CORPORATE") && policy.BillStatus != 1 && policy.BillStatus != 3 && policy.BillStatus != 10 && policy.BillStatus != 11)
                    {
                            Content.Clear();
                            throw new WebserviceException(123, languageService.Translate("invalid_status", false));
                    }else if (!policy.Plan.Contains("PRESTIGE VIP TPA CORPORATE"))
                    {
                            Content.Clear();
                            throw new WebserviceException(123, languageService.Translate("invalid_status", false));
                    }

                }

                // Accepts statuses 1, 2, 3, 10 and 11, and any status once a future cancellation
                // was flagged; for example, status 7 with a later paid-to date passes here.
                if (policy.BillStatus != 1 && policy.BillStatus != 2 && policy.BillStatus != 3 && policy.BillStatus != 10 && policy.BillStatus != 11 && IsFutureCancellation == false)
                {
                        Content.Clear();
                        throw new WebserviceException(123, languageService.Translate("invalid_status", false));
                }
                
                // Status 2 is further limited to company codes 124, 212 and 741.
                if(policy.BillStatus == 2 && policy.Compania != "124" && policy.Compania != "212" && policy.Compania != "741" )
                {
                        Content.Clear();
                        throw new WebserviceException(123, languageService.Translate("invalid_status", false));
                }
                        return true;
              
            });

        }
           
    }
}
