/*
 * Holds a country read from JSON with its numeric and alphabetic ISO codes and its name in
 * Spanish, Portuguese and English; Name returns the name in the language currently selected.
 */
using Newtonsoft.Json;

namespace ObteRio
{
    #region Country
    public class Country
    {
        [JsonProperty(PropertyName = "iso_num")]
        public string IsoNum { get; set; }

        [JsonProperty(PropertyName = "iso")]
        public string Iso { get; set; }

        [JsonProperty(PropertyName = "iso3")]
        public string Iso3 { get; set; }

        [JsonProperty(PropertyName = "nombre_es")]
        public string NombreEs { get; set; }

        [JsonProperty(PropertyName = "nombre_pt")]
        public string NombrePt { get; set; }

        [JsonProperty(PropertyName = "nombre_en")]
        public string NombreEn { get; set; }

        /// <summary>
        /// Computed on each read, so it follows language changes; any language other than EN or PT
        /// falls back to the Spanish name.
        /// </summary>
        public string Name
        {
            get
            {
                var lang = LanguageService.Instance;
                if (lang.Current == lang.EN) return this.NombreEn;
                if (lang.Current == lang.PT) return this.NombrePt;
                return this.NombreEs;
            }
            private set { }
        }
    }
    #endregion
}
