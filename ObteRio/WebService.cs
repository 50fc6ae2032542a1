/*
 * Wraps each endpoint of the service in a one-line method that picks a helper. Call maps the whole
 * reply envelope to a Response, Fetch<T> maps only its data member to T, and Download returns a
 * document stream. Each helper goes through Send, which builds the request, and then through
 * Envelope, which parses the JSON and turns a non-200 status into a WebserviceException. Read
 * wraps deserialisation so that a reply of the wrong shape raises that same exception. The static
 * instance holds one WebService whose HttpClient, with a 60-second timeout, serves every call made
 * through it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ObteRio
{
    /// <summary>
    /// Calls the insurer's web API. The base address comes from the OBTERIO_API environment
    /// variable (default http://localhost:5080/). Requests are form posts carrying the session
    /// token as a bearer token; replies are the service's envelope (status, errors, data). Every
    /// failure reaches the caller as a WebserviceException, except a refused sign-in, which Auth
    /// returns as a Response whose status is not 200.
    /// </summary>
    public class WebService : IWebService
    {
        /// <summary>
        /// The field is typed as the interface so another IWebService can be assigned. The
        /// constructor is protected, so new instances come only from here or from subclasses.
        /// </summary>
        public static IWebService instance = new WebService();

        public string BaseUrl { get; private set; }

        public HttpClient Client { get; private set; }

        protected WebService()
        {
            string address = Environment.GetEnvironmentVariable("OBTERIO_API");
            // Trailing slashes are cut and exactly one is added, so a value ending "api//" gives
            // "api/" and ApiEndpoint can append a relative path directly.
            BaseUrl = string.IsNullOrEmpty(address) ? "http://localhost:5080/" : address.TrimEnd('/') + "/";
            Client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        }

        public string ApiEndpoint(string endpoint)
        {
            // A value starting with "http" is used as is, which lets the url parameters of
            // Document, DocumentBilling and DocumentForProvider be absolute. Otherwise leading
            // slashes are cut, so "/claim" and "claim" both give BaseUrl + "claim".
            return endpoint.StartsWith("http") ? endpoint : BaseUrl + endpoint.TrimStart('/');
        }

        /// <summary>
        /// Pairs consecutive arguments as name and value, so the count is expected to be even:
        /// Vars("lang", "es") gives the single field lang=es.
        /// </summary>
        static List<KeyValuePair<string, string>> Vars(params string[] pairs)
        {
            var vars = new List<KeyValuePair<string, string>>();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                vars.Add(new KeyValuePair<string, string>(pairs[i], pairs[i + 1]));
            }
            return vars;
        }

        /// <summary>
        /// Sends the request and returns the reply's body; a transport failure or an HTTP error
        /// without the service's envelope becomes a WebserviceException.
        /// </summary>
        async Task<HttpResponseMessage> Send(HttpMethod method, string endpoint, string jwt, IEnumerable<KeyValuePair<string, string>> vars)
        {
            var request = new HttpRequestMessage(method, ApiEndpoint(endpoint));
            // A null or empty token sends no Authorization header. Auth, ResetPassword, Get and
            // Post rely on this by passing null.
            if (!string.IsNullOrEmpty(jwt))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", jwt);
            }
            // Only a POST gets a body. Get and the GET in Document pass no fields.
            if (method == HttpMethod.Post)
            {
                // A null field list gives an empty form, and a null value is sent as an empty
                // string rather than being dropped.
                request.Content = new FormUrlEncodedContent((vars ?? Enumerable.Empty<KeyValuePair<string, string>>())
                    .Select(pair => new KeyValuePair<string, string>(pair.Key, pair.Value ?? "")));
            }
            try
            {
                // The reply is returned whatever its status, because SendAsync does not throw on
                // HTTP error codes; Envelope or Download judges the status.
                return await Client.SendAsync(request);
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                // Network failures and timeouts (the 60-second timeout surfaces as
                // TaskCanceledException) become code 0, so callers handle a single exception type.
                throw new WebserviceException(0, e.Message);
            }
        }

        /// <summary>
        /// Reads the envelope; a status other than 200 throws with the service's first error.
        /// </summary>
        async Task<JObject> Envelope(HttpResponseMessage reply, bool throwOnRefusal = true)
        {
            string body = await reply.Content.ReadAsStringAsync();
            JObject envelope;
            try
            {
                // A body that is not JSON, such as an HTML error page, throws with the HTTP status
                // and reason. So does a JSON array, since JObject.Parse needs an object.
                envelope = JObject.Parse(body);
            }
            catch (JsonException)
            {
                throw new WebserviceException((int)reply.StatusCode, reply.ReasonPhrase);
            }
            // The envelope's own status takes precedence: a reply with HTTP 200 whose body has
            // status 401 counts as refused. The HTTP status is used only when the body has no
            // status.
            int status = envelope.Value<int?>("status") ?? (int)reply.StatusCode;
            if (status != 200 && throwOnRefusal)
            {
                JToken error = envelope["errors"]?.FirstOrDefault();
                // The first entry of errors supplies the code and message. Missing parts fall back
                // to the status and the HTTP reason, so {status: 500} with no errors throws code
                // 500 with the reply's reason phrase.
                throw new WebserviceException(error?.Value<int?>("code") ?? status, error?.Value<string>("message") ?? reply.ReasonPhrase);
            }
            return envelope;
        }

        async Task<Response> Call(string endpoint, string jwt, IEnumerable<KeyValuePair<string, string>> vars = null)
        {
            // A refused envelope throws inside Envelope, before Read runs. Otherwise the whole
            // envelope, not only its data, is mapped to the Response.
            JObject envelope = await Envelope(await Send(HttpMethod.Post, endpoint, jwt, vars));
            return Read(() => envelope.ToObject<Response>());
        }

        async Task<T> Fetch<T>(string endpoint, string jwt, IEnumerable<KeyValuePair<string, string>> vars = null)
        {
            JObject envelope = await Envelope(await Send(HttpMethod.Post, endpoint, jwt, vars));
            JToken data = envelope["data"];
            // A missing or JSON-null data gives default(T), which is null for every type fetched
            // here, so callers such as DocumentBilling must handle null.
            return data == null || data.Type == JTokenType.Null ? default(T) : Read(() => data.ToObject<T>());
        }

        /// <summary>
        /// A reply whose data does not have the expected shape is a failure of the call too.
        /// </summary>
        static T Read<T>(Func<T> read)
        {
            try
            {
                return read();
            }
            catch (JsonException e)
            {
                throw new WebserviceException(0, e.Message);
            }
        }

        async Task<Stream> Download(HttpMethod method, string url, string jwt, IEnumerable<KeyValuePair<string, string>> vars = null)
        {
            HttpResponseMessage reply = await Send(method, url, jwt, vars);
            // On an error status, Envelope runs first so that the service's own error is raised.
            // If the body parses with status 200, Envelope returns and the HTTP status is thrown
            // instead.
            if (!reply.IsSuccessStatusCode)
            {
                await Envelope(reply);
                throw new WebserviceException((int)reply.StatusCode, reply.ReasonPhrase);
            }
            // The body is buffered in memory and rewound to 0 so the caller reads it from the
            // start. The caller owns the returned stream.
            var document = new MemoryStream();
            await reply.Content.CopyToAsync(document);
            document.Position = 0;
            return document;
        }

        public async Task<Response> Get(string endpoint)
        {
            // Unlike Post, no token and no body are sent, but a non-200 envelope still throws.
            JObject envelope = await Envelope(await Send(HttpMethod.Get, endpoint, null, null));
            return Read(() => envelope.ToObject<Response>());
        }

        public Task<Response> Post(string endpoint, List<KeyValuePair<string, string>> vars = null) => Call(endpoint, null, vars);

        public Task<Stream> Document(string url, string jwt) => Download(HttpMethod.Get, url, jwt);

        public Task<Stream> DocumentMedicalCases(string jwt, string numero_caso, string policy_number, string client_name, string tipo_nota, string tipo_carta) =>
            Download(HttpMethod.Post, "document_medical_cases", jwt, Vars("numero_caso", numero_caso, "policy_number", policy_number, "client_name", client_name, "tipo_nota", tipo_nota, "tipo_carta", tipo_carta));

        public Task<Stream> DocumentGalbeTra(string jwt, string url_document) => Download(HttpMethod.Post, "document_galbetra", jwt, Vars("url_document", url_document));

        /// <summary>
        /// The invoice comes as a Billing record holding the PDF as base64.
        /// </summary>
        public async Task<Stream> DocumentBilling(string url, string jwt)
        {
            Billing billing = await Fetch<Billing>(url, jwt);
            // A null record or missing PdfBase gives an empty stream. Malformed base64 throws
            // FormatException, not WebserviceException.
            return new MemoryStream(Convert.FromBase64String(billing?.PdfBase ?? ""));
        }

        public Task<Response> Claim(string jwt, List<KeyValuePair<string, string>> vars) => Call("claim", jwt, vars);

        public Task<Response> MedicalNotification(string jwt, List<KeyValuePair<string, string>> vars) => Call("medical_notification", jwt, vars);

        public Task<Response> CallBackRequest(string jwt, List<KeyValuePair<string, string>> vars) => Call("callback_request", jwt, vars);

        public async Task<Response> Auth(string policy, string password)
        {
            // No token is sent, and false is passed so that a wrong policy or password comes back
            // as the envelope for the caller to check. Transport failures and non-JSON replies
            // still throw.
            JObject envelope = await Envelope(await Send(HttpMethod.Post, "auth", null, Vars("policy", policy, "password", password)), false);
            return Read(() => envelope.ToObject<Response>());
        }

        public Task<Response> ChangePassword(string jwt, string oldPassword, string newPassword) => Call("change_password", jwt, Vars("old_password", oldPassword, "new_password", newPassword));

        /// <summary>
        /// The null token means no Authorization header is sent.
        /// </summary>
        public Task<Response> ResetPassword(string policy) => Call("reset_password", null, Vars("policy", policy));

        public Task<Response> Contact(string jwt, string comment) => Call("contact", jwt, Vars("comment", comment));

        public Task<Response> Agent(string jwt) => Call("agent", jwt);

        public Task<Response> CreateConsult(string jwt, List<KeyValuePair<string, string>> vars) => Call("galbetra/create_consult", jwt, vars);

        public Task<Response> CreateDependentMember(string jwt, List<KeyValuePair<string, string>> vars) => Call("galbetra/create_dependent_member", jwt, vars);

        /// <summary>
        /// Only the data member reaches the caller, unlike the Call-based methods, which return the
        /// whole envelope.
        /// </summary>
        public Task<Policy> Information(string jwt) => Fetch<Policy>("information", jwt);

        public Task<Documents> Documents(string jwt, string lang) => Fetch<Documents>("documents", jwt, Vars("lang", lang));

        public Task<Document[]> PlanDocuments(string jwt, string lang) => Fetch<Document[]>("plan_documents", jwt, Vars("lang", lang));

        public Task<Billing[]> GetElectronicBillig(string jwt) => Fetch<Billing[]>("electronic_billing", jwt);

        public Task<AmountBalanceEva> AmountBalanceEVA(string jwt) => Fetch<AmountBalanceEva>("amount_balance_eva", jwt);

        public Task<Country[]> Countries(string jwt) => Fetch<Country[]>("countries", jwt);

        public Task<Currency[]> Currencies(string jwt) => Fetch<Currency[]>("currencies", jwt);

        public Task<Country[]> CountriesTravel(string jwt) => Fetch<Country[]>("countries_travel", jwt);

        public Task<Response> Payment(string jwt, List<KeyValuePair<string, string>> vars) => Call("payment", jwt, vars);

        public Task<ProviderSearch> ProviderSearch(string jwt, string lang) => Fetch<ProviderSearch>("provider_search", jwt, Vars("lang", lang));

        public Task<Response> MailProvider(string jwt, List<KeyValuePair<string, string>> vars) => Call("mail_provider", jwt, vars);

        public Task<Response> MailProviderNetwork(string jwt, List<KeyValuePair<string, string>> vars) => Call("mail_provider_network", jwt, vars);

        public Task<PreRenewal> GetInformationRenewal(string jwt, string compania) => Fetch<PreRenewal>("information_renewal", jwt, Vars("compania", compania));

        public Task<MedicalCases> GetMedicalCases(string jwt) => Fetch<MedicalCases>("medical_cases", jwt);

        public Task<ProviderSearch> ProviderSearchNetwork(string jwt, string lang) => Fetch<ProviderSearch>("provider_search_network", jwt, Vars("lang", lang));

        public Task<Response> PreexistingCondition(string jwt, List<KeyValuePair<string, string>> vars) => Call("preexisting_condition", jwt, vars);

        /// <summary>
        /// Every filter is sent, and a null filter goes as an empty form value.
        /// </summary>
        public Task<DetalleReclamo[]> DetalleReclamos(string jwt, string poliza, string estado, string dias_servicio_desde, string numero_factura) =>
            Fetch<DetalleReclamo[]>("detalle_reclamos", jwt, Vars("poliza", poliza, "estado", estado, "dias_servicio_desde", dias_servicio_desde, "numero_factura", numero_factura));

        public Task<PolicyEob[]> Eobs(string jwt) => Fetch<PolicyEob[]>("eobs", jwt);

        /// <summary>
        /// The caller's field list is passed through unchanged.
        /// </summary>
        public Task<Claim[]> ClaimsDetail(string jwt, List<KeyValuePair<string, string>> vars) => Fetch<Claim[]>("claims_detail", jwt, vars);

        public Task<string> ApiURL(string jwt) => Fetch<string>("api_url", jwt);

        /// <summary>
        /// The url is given by the caller, and ApiEndpoint keeps it unchanged when it is absolute.
        /// The fields are posted to it and the reply body is returned as a stream.
        /// </summary>
        public Task<Stream> DocumentForProvider(string url, string jwt, List<KeyValuePair<string, string>> vars) => Download(HttpMethod.Post, url, jwt, vars);

        public Task<Response> SendEmailProviderId(string jwt, List<KeyValuePair<string, string>> vars) => Call("send_email_provider_id", jwt, vars);

        public Task<Response> SendEmailProviderIdCards(string jwt, string email, string nombre_proveedor, string tax_id, string fecha_servicio) =>
            Call("send_email_provider_id_cards", jwt, Vars("email", email, "nombre_proveedor", nombre_proveedor, "tax_id", tax_id, "fecha_servicio", fecha_servicio));

        public Task<Deductible> InfomationDeductible(string jwt, List<KeyValuePair<string, string>> vars) => Fetch<Deductible>("deductible", jwt, vars);

        public Task<BankInformation> GetBankInformation(string jwt) => Fetch<BankInformation>("bank_information", jwt);

        public Task<Response> SetBankInformation(string jwt, List<KeyValuePair<string, string>> vars) => Call("set_bank_information", jwt, vars);

        public Task<ProviderCity[]> GetCity(string jwt, List<KeyValuePair<string, string>> vars) => Fetch<ProviderCity[]>("city", jwt, vars);

        public Task<ProviderData[]> GetProviderData(string jwt, List<KeyValuePair<string, string>> vars) => Fetch<ProviderData[]>("provider_data", jwt, vars);

        public Task<DocumentValidation> GetValidationDocument(string jwt) => Fetch<DocumentValidation>("validation_document", jwt);

        public Task<Response> ActivarRenovacion(string jwt, List<KeyValuePair<string, string>> vars) => Call("activar_renovacion", jwt, vars);

        public Task<MedicalCase[]> MedicalCasesInformation(string jwt, List<KeyValuePair<string, string>> vars) => Fetch<MedicalCase[]>("medical_cases_information", jwt, vars);

        public Task<MedicalCaseDetail[]> MedicalCasesDetail(string jwt, List<KeyValuePair<string, string>> vars) => Fetch<MedicalCaseDetail[]>("medical_cases_detail", jwt, vars);

        public Task<GalbetraSymptoms[]> GetSymptomsGalbetra(string jwt) => Fetch<GalbetraSymptoms[]>("galbetra/symptoms", jwt);

        public Task<GalbetraCountries[]> GetCountriesGalbetra(string jwt) => Fetch<GalbetraCountries[]>("galbetra/countries", jwt);

        public Task<GalbetraStates[]> GetStatesGalbetra(string jwt, List<KeyValuePair<string, string>> vars) => Fetch<GalbetraStates[]>("galbetra/states", jwt, vars);

        public Task<GalbetraMember[]> GetConsultMemberGalbetra(string jwt, List<KeyValuePair<string, string>> vars) => Fetch<GalbetraMember[]>("galbetra/consult_member", jwt, vars);

        /// <summary>
        /// Maps the data to a single GalbetraMember, whereas consult_member maps to an array.
        /// </summary>
        public Task<GalbetraMember> GetConsultDetailGalbetra(string jwt, List<KeyValuePair<string, string>> vars) => Fetch<GalbetraMember>("galbetra/consult_detail", jwt, vars);

        public Task<GalbetraDischargeNote> GetDischargeNoteGalbetra(string jwt, List<KeyValuePair<string, string>> vars) => Fetch<GalbetraDischargeNote>("galbetra/discharge_note", jwt, vars);

        public Task<Consult> GetPlaceDetail(string jwt, List<KeyValuePair<string, string>> vars) => Fetch<Consult>("galbetra/place_detail", jwt, vars);

        public Task<string> GetMemberReferenceGalbetra(string jwt) => Fetch<string>("galbetra/member_reference", jwt);

        public Task<ProviderCity[]> GetCityNetwork(string jwt, List<KeyValuePair<string, string>> vars) => Fetch<ProviderCity[]>("city_network", jwt, vars);

        public Task<ProviderNetworkData[]> GetProviderNetworkData(string jwt, List<KeyValuePair<string, string>> vars) => Fetch<ProviderNetworkData[]>("provider_network_data", jwt, vars);

        public Task<PolicyPeriod[]> GetListPeriodPayments(string jwt, List<KeyValuePair<string, string>> vars) => Fetch<PolicyPeriod[]>("list_period_payments", jwt, vars);

        public Task<PolicyPayments> GetDataHistoricByPolicyAndPeriods(string jwt, List<KeyValuePair<string, string>> vars) => Fetch<PolicyPayments>("historic_payments", jwt, vars);

        /// <summary>
        /// Sends only the token, and the reply's data is mapped to PolicyDetailPremium.
        /// </summary>
        public Task<PolicyDetailPremium> GetDetailPremiumCurrent(string jwt) => Fetch<PolicyDetailPremium>("detail_premium_current", jwt);
    }
}
