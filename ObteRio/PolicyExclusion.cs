/*
 * Holds one policy exclusion exchanged as JSON, with each property mapped to its key by
 * JsonProperty.
 */
using Newtonsoft.Json;

namespace ObteRio
{
	public class PolicyExclusion
	{
		[JsonProperty(PropertyName="policy_number")]
		public string PolicyNumber { get; set; }

		[JsonProperty(PropertyName="client")]
		public string Client { get; set; }

		[JsonProperty(PropertyName="fecha")]
		public string Fecha { get; set; }

		/// <summary>
		/// Dates arrive both raw and preformatted, and both are kept as plain strings with no
		/// parsing.
		/// </summary>
		[JsonProperty(PropertyName="fecha_termino")]
		public string FechaTermino { get; set; }

		[JsonProperty(PropertyName="codigo")]
		public string Codigo { get; set; }

		[JsonProperty(PropertyName="description")]
		public string Description { get; set; }

		[JsonProperty(PropertyName="fecha_formated")]
		public string FechaFormated { get; set; }

		[JsonProperty( PropertyName="fecha_termino_formated")]
		public string FechaTerminoFormated { get; set; }

		[JsonProperty( PropertyName="nombre")]
		public string Nombre { get; set; }

		/// <summary>
		/// Tipo alone has a private setter, so Json.NET can fill it while other code can only read
		/// it.
		/// </summary>
		[JsonProperty( PropertyName="tipo")]
		public string Tipo { get; private set; }

		public PolicyExclusion ()
		{
		}
	}
}
