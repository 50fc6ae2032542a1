/*
 * Page that loads its XAML, sets a translated back-button title, then binds a view model built
 * from itself and the given medical case array.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MedicalCasesHistoryView : RalsavoContentPage
    {  
        ILanguageService LanguageService { get; set; }

        public MedicalCasesHistoryView(MedicalCase[] medicalCase)
        {
            InitializeComponent();

            LanguageService = ObteRio.LanguageService.Instance;
			// This title shows on the back button of pages pushed on top of this one, which leads
			// back here.
			NavigationPage.SetBackButtonTitle(this, LanguageService.Translate("back_button", false));

            this.BindingContext = new MedicalCasesHistoryViewModel(this, medicalCase);
        }
    }
}
