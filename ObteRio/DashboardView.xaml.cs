/*
 * Builds the bottom-bar dashboard page. After loading its XAML, it takes the back-button text from
 * the language service and creates a view model that serves as binding context and supplies the
 * toolbar items. Selecting certain tabs triggers view-model actions instead of just showing those
 * pages.
 */
using BottomBar.XamarinForms;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardView : BottomBarPageExtended
    {
        private DashboardViewModel _dashboardViewModel;
        private ILanguageService LanguageService { get; set; }

        public DashboardView() : base()
        {
            InitializeComponent();

            LanguageService = ObteRio.LanguageService.Instance;
            NavigationPage.SetBackButtonTitle(this, LanguageService.Translate("back_button", false));
            NavigationPage.SetTitleIcon(this, "logo.png");

            BarTextColor = Color.FromHex("#032550");

            _dashboardViewModel = new DashboardViewModel(this);
            BindingContext = _dashboardViewModel;
            // Subscribed after the view model is assigned, so any tab change finds it ready.
            this.CurrentPageChanged += PageChanged;

            ToolbarItems.Add(_dashboardViewModel.GenerateToolbarItems());
        }

        private async void PageChanged(object sender, EventArgs e)
        {
            if (sender == null) return;

            // ChildrenList must hold at least four pages, or this indexing throws.
            if (CurrentPage == ChildrenList[3])
            {
                _dashboardViewModel.Logout();
            }
            else if (CurrentPage == ChildrenList[1])
            {
                _dashboardViewModel.ChangeLanguage();
            }
        }
    }
}
