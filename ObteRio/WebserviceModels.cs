/*
 * Defines the shapes the app reads from web service JSON for medical cases. MedicalCases receives
 * the "status" and "providers" arrays of keyed entries. Its two search methods map each entry to a
 * typed StatusMedicalCases or ProvidersMedicalCases object, and the view model then turns these
 * into picker lists.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace ObteRio
{
    public class StatusMedicalCases
    {
        public String Estado { get; set; }
        public String NombreEstado { get; set; }
        public StatusMedicalCases() { }
    }

    public class ProvidersMedicalCases
    {
        public String IdProveedor { get; set; }
        public String NombreProveedor { get; set; }
        public ProvidersMedicalCases() { }
    }

    public class MedicalCases
    {
        [JsonProperty(PropertyName = "status")]
        public RalsavoDictionary<string, Object>[] Status { get; set; }

        [JsonProperty(PropertyName = "providers")]
        public RalsavoDictionary<string, Object>[] Providers { get; set; }

        /// <summary>
        /// Builds one object per Status entry in array order from the "estado" and "nombre_estado"
        /// keys. A value that is not a string becomes null through the as cast.
        /// </summary>
        public List<StatusMedicalCases> StatusSearch()
        {
            var statuses = new List<StatusMedicalCases>();
            foreach (RalsavoDictionary<string, Object> dictionary in this.Status)
            {
                StatusMedicalCases status = new StatusMedicalCases()
                {
                    Estado = dictionary["estado"] as string,
                    NombreEstado = dictionary["nombre_estado"] as string
                };
                statuses.Add(status);
            }
            return statuses;
        }

        /// <summary>
        /// Does the same mapping for Providers using the "id_proveedor" and "nombre_proveedor"
        /// keys, again producing null for any value that is not a string.
        /// </summary>
        public List<ProvidersMedicalCases> ProvidersSearch()
        {
            var providers = new List<ProvidersMedicalCases>();
            foreach (RalsavoDictionary<string, Object> dictionary in this.Providers)
            {
                ProvidersMedicalCases provider = new ProvidersMedicalCases()
                {
                    IdProveedor = dictionary["id_proveedor"] as string,
                    NombreProveedor = dictionary["nombre_proveedor"] as string
                };
                providers.Add(provider);
            }
            return providers;
        }
    }
}
