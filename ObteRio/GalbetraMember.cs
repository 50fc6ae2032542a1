/*
 * Maps a JSON payload with abbreviated keys onto a plain C# object through Newtonsoft.Json
 * attributes. It carries consult request details (identifiers, date, status), provider and
 * pharmacy information, patient name and notes, and a nested intake object. The properties hold
 * data only, with no logic or validation.
 */
namespace ObteRio
{
	using System;
	using Newtonsoft.Json;

	public class GalbetraMember
	{
		/// <summary>
		/// Each PropertyName fixes the JSON key that is read and written. Renaming a C# property
		/// leaves the wire format unchanged, but editing a PropertyName changes the format.
		/// </summary>
		[JsonProperty(PropertyName = "crId")]
		public long ConsultRequestId { get; set; }

		/// <summary>
		/// The date is held as a number. The crDtIso key carries a separate string form, and the
		/// class does not convert between the two.
		/// </summary>
		[JsonProperty(PropertyName = "crDt")]
		public long ConsultDate { get; set; }

		[JsonProperty(PropertyName = "timezone")]
		public string TimeZone { get; set; }

		[JsonProperty(PropertyName = "crDtIso")]
		public string ConsultDateFormat { get; set; }

		[JsonProperty(PropertyName = "st")]
		public long Status { get; set; }

		[JsonProperty(PropertyName = "prfn")]
		public string ProviderFirstName { get; set; }

		[JsonProperty(PropertyName = "prln")]
		public string ProviderLastName { get; set; }

		[JsonProperty(PropertyName = "medschool")]
		public string MedicalSchool { get; set; }

		[JsonProperty(PropertyName = "residency")]
		public string Residency { get; set; }

		[JsonProperty(PropertyName = "fellowship")]
		public string Fellowship { get; set; }

		/// <summary>
		/// The rejection indicator is held as a long rather than a bool.
		/// </summary>
		[JsonProperty(PropertyName = "hsRj")]
		public long HasRejection { get; set; }

		[JsonProperty(PropertyName = "prblm")]
		public string ConsultReason { get; set; }

		[JsonProperty(PropertyName = "tg3")]
		public string Tag3 { get; set; }

		[JsonProperty(PropertyName = "gndr")]
		public string Gender { get; set; }

		[JsonProperty(PropertyName = "vwr")]
		public string VwrLink { get; set; }

		[JsonProperty(PropertyName = "vwrId1")]
		public long VwrId { get; set; }

		[JsonProperty(PropertyName = "vwrId2")]
		public long VwrIdPassword { get; set; }

		[JsonProperty(PropertyName = "phrm")]
		public string PharmaInfo { get; set; }

		[JsonProperty(PropertyName = "pcpNm")]
		public string PharmacyName { get; set; }

		[JsonProperty(PropertyName = "pcpPh")]
		public string PharmacyPhone { get; set; }

		[JsonProperty(PropertyName = "addlnts")]
		public string AdditionalNotes { get; set; }

		[JsonProperty(PropertyName = "advdprf")]
		public string AudioVideoPreference { get; set; }

		[JsonProperty(PropertyName = "ptNm")]
		public string PatientFullName { get; set; }

		[JsonProperty(PropertyName = "stText")]
		public string StatusText { get; set; }

		/// <summary>
		/// The nested object is deserialized using GalbetraConsult's own mappings. If the key is
		/// absent, the property stays null.
		/// </summary>
		[JsonProperty(PropertyName = "memIntakeData")]
		public GalbetraConsult MemIntakeData { get; set; }
	}
}
