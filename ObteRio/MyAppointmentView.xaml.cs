/*
 * Page that builds its XAML layout, sets a translated back-button title, and gives the members and
 * member id to a MyAppointmentViewModel used as its binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyAppointmentView : RalsavoContentPage
    {

        public MyAppointmentView(GalbetraMember[] galbetraMembers, string member_id)
        {
            InitializeComponent();


            // This must be assigned before the Translate call below, which reads this property and
            // would otherwise find it null.
            LanguageService = ObteRio.LanguageService.Instance;
            NavigationPage.SetBackButtonTitle(this, LanguageService.Translate("back_button", false));
            BindingContext = new MyAppointmentViewModel(this, galbetraMembers, member_id);

        }

        #region Properties

        ILanguageService LanguageService { get; set; }

        #endregion
    }
}
