/*
 * Page code-behind that loads its compiled XAML, sets the translated back-button title for pages
 * pushed on top of it, and binds a view model built from this page and the given cases.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyMedicalCasesView : RalsavoContentPage
    {
        public MyMedicalCasesView(MedicalCases medicalCases)
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, ObteRio.LanguageService.Instance.Translate("back_button", false));

            BindingContext = new MyMedicalCasesViewModel(this, medicalCases);
        }
    }
}
