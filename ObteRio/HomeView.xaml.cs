using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeView : RalsavoContentPage
    {
        TabbedPage _tabbedPage;
        HomeViewModel _homeViewModel;

        /// <summary>
        /// Loads the XAML, then builds the view model from the tab container and this page and
        /// binds it, so XAML bindings resolve against it.
        /// </summary>
        public HomeView(TabbedPage tabs)
        {
            InitializeComponent();
            _tabbedPage = tabs;
            _homeViewModel = new HomeViewModel(_tabbedPage,this);
            BindingContext = _homeViewModel;
		}

		protected override void OnAppearing()
		{
            base.OnAppearing();
            // Runs every time the page appears, not just on first load.
            _homeViewModel.esperaAsync();
            InvalidateMeasure();


        }

        /// <summary>
        /// Adds nothing of its own and just passes the call to the base page.
        /// </summary>
        protected override void InvalidateMeasure()
        {
                   
            base.InvalidateMeasure();                  
        }



    }
}
