using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TourView : ContentPage
    {
        public TourView()
        {
            InitializeComponent();
            var tourViewModel = new TourViewModel();
            BindingContext = tourViewModel;
            // The begin item needs the view model's command, set at the end of its constructor.
            ToolbarItems.Add(tourViewModel.GenerateToolbarItems());
        }
    }
}
