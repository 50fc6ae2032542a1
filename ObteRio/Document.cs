/*
 * Maps one downloadable document from JSON through Newtonsoft.Json and picks its display label
 * from three localized fields. The label depends on the language service that the constructor
 * takes from LanguageService.Instance.
 */
using Newtonsoft.Json;

namespace ObteRio
{
    public class Document
    {
        private ILanguageService Language;
        [JsonProperty(PropertyName = "label")]
        public string Label
        {
            get
            {
                // The language is read on every get, so the same object can return a different
                // label after Current changes. Any language other than EN or PT falls back to
                // LabelEs.
                if (Language.Current == Language.EN)
                {
                    return LabelEn;
                }
                else if (Language.Current == Language.PT)
                {
                    return LabelPt;
                }
                else
                {
                    return LabelEs;
                }
            }
            set{ }
        }
        [JsonProperty(PropertyName = "label_es")]
        public string LabelEs { get; set; }
        [JsonProperty(PropertyName = "label_en")]
        public string LabelEn { get; set; }
        [JsonProperty(PropertyName = "label_pt")]
        public string LabelPt { get; set; }
        [JsonProperty(PropertyName = "download")]
        public string Download { get;private set; }
        [JsonProperty(PropertyName = "download_direct")]
        public string DirectDownload { get; private set; }

        public Document()
        {
            Language =LanguageService.Instance;
        }
    }
}
