using System.Collections.Generic;
using Newtonsoft.Json;

namespace ObteRio
{
    /// <summary>
    /// The choices of the provider searches: specialties, countries, agreements and provider
    /// types. Each Search method hands one of them on as a new list.
    /// </summary>
    public class ProviderSearch
    {
        [JsonProperty("specialites")]
        public Provider[] Specialites { get; set; }

        [JsonProperty("countries")]
        public Provider[] Countries { get; set; }

        /// <summary>
        /// Agreements are told apart by their Accord text; they carry no identifiant.
        /// </summary>
        [JsonProperty("agreements")]
        public Provider[] Agreements { get; set; }

        [JsonProperty("providertypes")]
        public Provider[] Providertypes { get; set; }

        public List<Provider> SpecialitesSearch() => new List<Provider>(Specialites);

        public List<Provider> CountriesSearch() => new List<Provider>(Countries);

        public List<Provider> AgreementsSearch() => new List<Provider>(Agreements);

        public List<Provider> ProvidertypesSearch() => new List<Provider>(Providertypes);
    }
}
