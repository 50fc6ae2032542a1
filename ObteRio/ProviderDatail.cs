/*
 * Models a provider record read from JSON and flattens its nested parts into simple typed lists.
 * ProviderData keeps contacts, specialities and agreements as arrays of loosely typed
 * dictionaries, and each Search method walks one array and copies chosen values into a typed
 * object. Nested type and categorie objects are turned back into text and parsed into Provider, so
 * only their Libelle survives. The Search methods read arrays set by deserialization, so they give
 * results only after ProviderData has been populated.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ObteRio
{
    /// <summary>
    /// Serves both as a speciality entry and as a parse target for nested type and categorie
    /// objects, and Json.NET matches keys such as libelle to these properties regardless of case.
    /// </summary>
    public class Provider
    {
        public string Identifiant { get; set; }
        public string Libelle { get; set; }
        public string Accord { get; set; }
    }

    public class ProviderContact
    {
        public string Identifiant { get; set; }
        public string TypeC { get; set; }
        public string Telephone { get; set; }
        public string Indicatif { get; set; }
    }

    public class ProviderCity
    {
        public string Identifiant { get; set; }
        public string LibelleRecherche { get; set; }
        public string Libelle { get; set; }
    }

    /// <summary>
    /// Filled by AccordsSearch, where TypeA and Categorie hold only the Libelle of the nested
    /// objects rather than the objects themselves.
    /// </summary>
    public class ProviderAccords
    {
        public string Identifiant { get; set; }
        public string Description { get; set; }
        public string Etat { get; set; }
        public string TypeA { get; set; }
        public string Categorie { get; set; }
    }

    public class ProviderData
    {
        [JsonProperty("identifiant")]
        public string Identifiant { get; set; }

        [JsonProperty("titre")]
        public string titre { get; set; }

        [JsonProperty("nom")]
        public string Nom { get; set; }

        [JsonProperty("website")]
        public string Website { get; set; }

        [JsonProperty("prenom")]
        public string Prenom { get; set; }

        [JsonProperty("genre")]
        public string Genre { get; set; }


        /// <summary>
        /// Each element maps keys to object values, and ContactsSearch reads identifiant, type,
        /// telephone and indicatif from it.
        /// </summary>
        [JsonProperty("contacts")]
        public RalsavoDictionary<string, object>[] Contacts { get; set; }
        /// <summary>
        /// Contacts must be non-null or the loop throws. Each entry needs a non-null "type" holding
        /// a JSON object. Its text is parsed again into Provider and only the Libelle is kept. If
        /// "type" is JSON null, contactType is null and reading Libelle throws.
        /// </summary>
        public List<ProviderContact> ContactsSearch()
        {
            List<ProviderContact> _listContact = new List<ProviderContact>();
            foreach (RalsavoDictionary<string, object> item in Contacts)
            {
                var contactType = JsonConvert.DeserializeObject<Provider>(item["type"].ToString());
                ProviderContact _contact = new ProviderContact()
                {
                    Identifiant = item["identifiant"] as string,
                    TypeC = contactType.Libelle,
                    Telephone = item["telephone"] as string,
                    Indicatif = item["indicatif"] as string
                };
                _listContact.Add(_contact);
            }

            return _listContact;
        }

        [JsonProperty("specialites")]
        public RalsavoDictionary<string, object>[] Specialites { get; set; }
        public List<Provider> SpecialitesSearch()
        {
            List<Provider> _listSpe = new List<Provider>();
            // Specialites must be non-null or the loop throws, and each entry is read only for
            // identifiant and libelle, with other keys ignored.
            foreach (RalsavoDictionary<string, object> item in Specialites)
            {
                Provider _specialite = new Provider()
                {
                    Identifiant = item["identifiant"] as string,
                    Libelle = item["libelle"] as string
                };
                _listSpe.Add(_specialite);
            }

            return _listSpe;
        }

        /// <summary>
        /// Type, Adresse and GeoLocalisation stay as raw dictionaries, and no method here flattens
        /// them.
        /// </summary>
        [JsonProperty("type")]
        public RalsavoDictionary<string, object> Type { get; set; }

        [JsonProperty("adresse")]
        public RalsavoDictionary<string, object> Adresse { get; set; }

        [JsonProperty("accords")]
        public RalsavoDictionary<string, object>[] Accords { get; set; }
        public List<ProviderAccords> AccordsSearch()
        {
            List<ProviderAccords> _listAcc = new List<ProviderAccords>();
            // Accords must be non-null. Each entry's type and categorie are re-read as text into
            // Provider, so both must be present and hold objects, or reading Libelle fails.
            foreach (RalsavoDictionary<string, object> item in Accords)
            {
                var accordType = JsonConvert.DeserializeObject<Provider>(item["type"].ToString());
                var category = JsonConvert.DeserializeObject<Provider>(item["categorie"].ToString());
                ProviderAccords _accord = new ProviderAccords()
                {
                    Identifiant = item["identifiant"] as string,
                    Description = item["description"] as string,
                    Etat = item["etat"] as string,
                    TypeA = accordType.Libelle,
                    Categorie = category.Libelle
                };
                _listAcc.Add(_accord);
            }

            return _listAcc;
        }

        [JsonProperty("geoLocalisation")]
        public RalsavoDictionary<string, object> GeoLocalisation { get; set; }
    }
}
