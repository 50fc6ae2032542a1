/*
 * Builds the XAML page, sets a translated back-button title and binds an IdCardViewModel that is
 * given this page; each time the page appears it asks for a new layout after a delay.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
namespace ObteRio
{
    public partial class IdCardView : RalsavoContentPage
    {

        private ILanguageService LanguageService { get; set; }
        public IdCardView()
        {
            InitializeComponent();
            this.LanguageService = ObteRio.LanguageService.Instance;
            NavigationPage.SetBackButtonTitle(this, LanguageService.Translate("back_button", false));
            BindingContext = new IdCardViewModel(this);
        }

        #region Metodos

        protected override void OnAppearing()
        {
            base.OnAppearing();
            InvalidateMeasure();
        }

        protected override void InvalidateMeasure()
        {
            // Wait blocks the calling thread for the full 200 ms before the base invalidation
            // runs.
            Task.Delay(200).Wait();
            base.InvalidateMeasure();
        }
        #endregion
    }
}
