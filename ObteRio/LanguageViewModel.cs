/*
 * Copies the session's ImBeautiful flag once when constructed, for the language view to bind.
 */
namespace ObteRio
{
    public class LanguageViewModel : BaseViewModel
    {
        public bool ImBeautiful { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public LanguageViewModel()
        {
            ImBeautiful = Session.ImBeautiful;
        }
    }
}
