/*
 * Declares the app's HTTP API: generic Get and Post by endpoint, plus one asynchronous call per
 * remote operation. Most operations take a jwt string as their first parameter. No member stores a
 * token, so every call that needs one receives it as an argument. Request data travels either as a
 * list of string name-value pairs or as separate string parameters. Results come back as a
 * Response, a typed model or array, or a raw Stream for documents.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.IO;
using System.Threading.Tasks;

namespace ObteRio
{
    public interface IWebService
    {
        string BaseUrl { get; }

        HttpClient Client { get; }

        /// <summary>
        /// Takes only an endpoint and no JWT, unlike most calls below.
        /// </summary>
        Task<Response> Get(string endpoint);

        /// <summary>
        /// vars defaults to null, so a caller may post with no pairs at all.
        /// </summary>
        Task<Response> Post(string endpoint, List<KeyValuePair<string, string>> vars = null);

        /// <summary>
        /// The url comes before the jwt here, as in DocumentBilling and DocumentForProvider, while
        /// DocumentGalbeTra puts the jwt first; keep the order straight when calling.
        /// </summary>
        Task<Stream> Document(string url, string jwt);

        /// <summary>
        /// Takes its filters as separate strings rather than a pairs list, so adding a filter
        /// changes this signature.
        /// </summary>
        Task<Stream> DocumentMedicalCases(string jwt, string numero_caso, string policy_number, string client_name, string tipo_nota, string tipo_carta);

        Task<Stream> DocumentGalbeTra(string jwt, string url_document);

        Task<Stream> DocumentBilling(string url, string jwt);

        Task<Response> Claim(string jwt, List<KeyValuePair<string, string>> vars);

        /// <summary>
        /// Returns a string at once, while ApiURL below takes a jwt and is awaited.
        /// </summary>
        string ApiEndpoint(string endpoint);

        Task<Response> MedicalNotification(string jwt, List<KeyValuePair<string, string>> vars);

        Task<Response> CallBackRequest(string jwt, List<KeyValuePair<string, string>> vars);

        /// <summary>
        /// Takes a policy and password with no jwt; ResetPassword likewise needs only the policy.
        /// </summary>
        Task<Response> Auth(string policy, string password);

        Task<Response> ChangePassword(string jwt, string oldPassword, string newPassword);

        Task<Response> ResetPassword(string policy);

        Task<Response> Contact(string jwt, string comment);

        Task<Response> Agent(string jwt);

        Task<Response> CreateConsult(string jwt, List<KeyValuePair<string, string>> vars);

        Task<Response> CreateDependentMember(string jwt, List<KeyValuePair<string, string>> vars);

        Task<Policy> Information(string jwt);

        /// <summary>
        /// Takes a lang string, as PlanDocuments, ProviderSearch and ProviderSearchNetwork also do.
        /// </summary>
        Task<Documents> Documents(string jwt, string lang);

        Task<Document[]> PlanDocuments(string jwt, string lang);

        Task<Billing[]> GetElectronicBillig(string jwt);

        Task<AmountBalanceEva> AmountBalanceEVA(string jwt);

        Task<Country[]> Countries(string jwt);

        Task<Currency[]> Currencies(string jwt);

        /// <summary>
        /// Returns the same Country model as Countries, so both lists share one shape.
        /// </summary>
        Task<Country[]> CountriesTravel(string jwt);

        Task<Response> Payment(string jwt, List<KeyValuePair<string, string>> vars);

        Task<ProviderSearch> ProviderSearch(string jwt, string lang);

        Task<Response> MailProvider(string jwt, List<KeyValuePair<string, string>> vars);

        Task<Response> MailProviderNetwork(string jwt, List<KeyValuePair<string, string>> vars);

        Task<PreRenewal> GetInformationRenewal(string jwt, string compania);

        Task<MedicalCases> GetMedicalCases(string jwt);

        Task<ProviderSearch> ProviderSearchNetwork(string jwt, string lang);

        Task<Response> PreexistingCondition(string jwt, List<KeyValuePair<string, string>> vars);

        /// <summary>
        /// Its claim filters are passed as separate strings, not as name-value pairs.
        /// </summary>
        Task<DetalleReclamo[]> DetalleReclamos(string jwt, string poliza, string estado, string dias_servicio_desde, string numero_factura);

        Task<PolicyEob[]> Eobs(string jwt);

        Task<Claim[]> ClaimsDetail(string jwt, List<KeyValuePair<string, string>> vars);

        Task<string> ApiURL(string jwt);

        Task<Stream> DocumentForProvider(string url, string jwt, List<KeyValuePair<string, string>> vars);

        Task<Response> SendEmailProviderId(string jwt, List<KeyValuePair<string, string>> vars);

        /// <summary>
        /// Carries the same kind of request as SendEmailProviderId but with named string parameters
        /// instead of a pairs list.
        /// </summary>
        Task<Response> SendEmailProviderIdCards(string jwt, string email, string nombre_proveedor, string tax_id, string fecha_servicio);

        Task<Deductible> InfomationDeductible(string jwt, List<KeyValuePair<string, string>> vars);

        Task<BankInformation> GetBankInformation(string jwt);

        Task<Response> SetBankInformation(string jwt, List<KeyValuePair<string, string>> vars);

        Task<ProviderCity[]> GetCity(string jwt, List<KeyValuePair<string, string>> vars);

        Task<ProviderData[]> GetProviderData(string jwt, List<KeyValuePair<string, string>> vars);

        Task<DocumentValidation> GetValidationDocument(string jwt);

        Task<Response> ActivarRenovacion(string jwt, List<KeyValuePair<string, string>> vars);


        Task<MedicalCase[]> MedicalCasesInformation(string jwt, List<KeyValuePair<string, string>> vars);

        Task<MedicalCaseDetail[]> MedicalCasesDetail(string jwt, List<KeyValuePair<string, string>> vars);

        //Galbetra
        Task<GalbetraSymptoms[]> GetSymptomsGalbetra(string jwt);

        /// <summary>
        /// The Galbetra calls serve telemedicine consults: symptoms, locations, members and
        /// discharge notes.
        /// </summary>
        Task<GalbetraCountries[]> GetCountriesGalbetra(string jwt);

        Task<GalbetraStates[]> GetStatesGalbetra(string jwt, List<KeyValuePair<string, string>> vars);

        Task<GalbetraMember[]> GetConsultMemberGalbetra(string jwt, List<KeyValuePair<string, string>> vars);

        /// <summary>
        /// Returns a single GalbetraMember, while GetConsultMemberGalbetra returns an array of
        /// them.
        /// </summary>
        Task<GalbetraMember> GetConsultDetailGalbetra(string jwt, List<KeyValuePair<string, string>> vars);

        Task<GalbetraDischargeNote> GetDischargeNoteGalbetra(string jwt, List<KeyValuePair<string, string>> vars);

        /// <summary>
        /// Returns a Consult model, not a Galbetra type.
        /// </summary>
        Task<Consult> GetPlaceDetail(string jwt, List<KeyValuePair<string, string>> vars);

        /// <summary>
        /// Returns the member's reference used by the Galbetra calls.
        /// </summary>
        Task<string> GetMemberReferenceGalbetra(string jwt);

        /// <summary>
        /// The network counterpart of GetCity, returning the same ProviderCity model.
        /// </summary>
        Task<ProviderCity[]> GetCityNetwork(string jwt, List<KeyValuePair<string, string>> vars);

        /// <summary>
        /// The network counterpart of GetProviderData, with its own ProviderNetworkData model.
        /// </summary>
        Task<ProviderNetworkData[]> GetProviderNetworkData(string jwt, List<KeyValuePair<string, string>> vars);

        Task<PolicyPeriod[]> GetListPeriodPayments(string jwt, List<KeyValuePair<string, string>> vars);

        /// <summary>
        /// Takes its selection as name-value pairs and returns one PolicyPayments result rather
        /// than an array.
        /// </summary>
        Task<PolicyPayments> GetDataHistoricByPolicyAndPeriods(string jwt, List<KeyValuePair<string, string>> vars);

        /// <summary>
        /// Needs only the jwt, with no pairs or filters.
        /// </summary>
        Task<PolicyDetailPremium> GetDetailPremiumCurrent(string jwt);

    }
}
