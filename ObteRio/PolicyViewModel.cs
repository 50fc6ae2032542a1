using Xamarin.Forms;

namespace ObteRio
{
    /// <summary>
    /// The policy tab of a regular policy: the policy as the API serves it, shown in a web view.
    /// </summary>
    public class PolicyViewModel : BaseViewModel
    {
        /// <summary>
        /// The policy page under the session's API address, for the member's token and language.
        /// </summary>
        public WebViewSource PolicySource => new UrlWebViewSource
        {
            Url = Session.Content["url_api"] + "/view_policy?jwt=" + Session.Content["jwt"] + "&lang=" + LanguageService.Current
        };
    }
}
