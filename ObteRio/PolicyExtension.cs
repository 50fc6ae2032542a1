/*
 * Maps one policy extension from JSON and turns its member list into typed PolicyMember objects.
 * Scalar fields are strings, several in pairs of a raw value and a "_formated" version, both taken
 * as the server sends them. Integrantes stays as generic dictionaries after deserialization.
 * Members reads fixed keys from each dictionary to build a fresh list on every call.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace ObteRio
{
    public class PolicyExtension
    {
        [JsonProperty(PropertyName = "id")]
        public string IdExtension { get; set; }

        [JsonProperty(PropertyName = "fecha_inicio_viaje")]
        public string FechaInicioViaje { get; set; }

        /// <summary>
        /// Read as sent, not computed from FechaInicioViaje; the same holds for the other
        /// "_formated" fields.
        /// </summary>
        [JsonProperty(PropertyName = "fecha_inicio_viaje_formated")]
        public string FechaInicioViajeFormated { get; set; }

        [JsonProperty(PropertyName = "fecha_fin_viaje")]
        public string FechaFinViaje { get; set; }

        [JsonProperty(PropertyName = "fecha_fin_viaje_formated")]
        public string FechaFinViajeFormated { get; set; }

        [JsonProperty(PropertyName = "paid_to_date")]
        public string PaidDate { get; set; }

        [JsonProperty(PropertyName = "paid_to_date_formated")]
        public string PaidDateFormated { get; set; }

        [JsonProperty(PropertyName = "dias_extendidos")]
        public string DiasExtension { get; set; }

        [JsonProperty(PropertyName = "cobertura_no_medica")]
        public string CoberturaNoMedica { get; set; }

        [JsonProperty(PropertyName = "cancelacion_de_viaje")]
        public string CancelacionDeViaje { get; set; }

        [JsonProperty(PropertyName = "cant_total")]
        public string CantTotal { get; set; }

        [JsonProperty(PropertyName = "descuento_ralsavo")]
        public string DescuentoRalsavo { get; set; }

        [JsonProperty(PropertyName = "tarjetas_metadata")]
        public string TarjetasMetadata { get; set; }

        [JsonProperty(PropertyName = "client_name")]
        public string ClientName { get; set; }

        [JsonProperty(PropertyName = "segment_code")]
        public string SegmentCode { get; set; }

        /// <summary>
        /// Each element is one member's raw key/value map, converted only when Members is called.
        /// </summary>
        [JsonProperty(PropertyName = "integrantes")]
        public RalsavoDictionary<string, object>[] Integrantes { get; set; }

        /// <summary>
        /// Walks Integrantes in order and makes one PolicyMember per dictionary. An empty array
        /// gives an empty list, and a null Integrantes makes the foreach throw
        /// NullReferenceException. The list is new on each call, so edits to it do not reach
        /// Integrantes.
        /// </summary>
        public List<PolicyMember> Members()
        {
            List<PolicyMember> lista = new List<PolicyMember>();

            foreach (RalsavoDictionary<string, object> dicionario in Integrantes)
            {
                // Each "as string" yields null instead of throwing when a value is not a string,
                // such as a number, so that field of the member comes out null.
                PolicyMember member = new PolicyMember
                {
                    AgentNumber = dicionario["agent_number"] as string,
                    PolicyNumber = dicionario["policy_number"] as string,
                    ClientNumber = dicionario["client_number"] as string,
                    ClientName = dicionario["client_name"] as string,
                    SegmentCode = dicionario["segment_code"] as string,
                    Gender = dicionario["gender"] as string,
                    BillStatus = dicionario["bill_status"] as string,
                    BirthDate = dicionario["birth_date"] as string,
                    EndDate = dicionario["end_date"] as string,
                    EffectiveDate = dicionario["effective_date"] as string,
                    BeginDateFormated = dicionario["begin_date_formated"] as string,
                    EndDateFormated = dicionario["end_date_formated"] as string,
                    BirthDateFormated = dicionario["birth_date_formated"] as string
                };

                lista.Add(member);
            }
            return lista;
        }
    }
}
