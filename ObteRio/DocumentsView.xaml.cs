using Xamarin.Forms;

namespace ObteRio
{
    /// <summary>
    /// The member's documents: one button per document the validation lets the policy see, each
    /// downloading and sharing it, and the ID card pages.
    /// </summary>
    public partial class DocumentsView : RalsavoContentPage
    {
        public DocumentsView(DocumentValidation documentValidation)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, ObteRio.LanguageService.Instance.Translate("back_button", false));
            BindingContext = new DocumentsViewModel(this, documentValidation);
        }
    }
}
