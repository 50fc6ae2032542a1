/*
 * Loads the compiled XAML layout, then binds the page to a view model built with this page.
 */
using Xamarin.Forms.Xaml;

namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlanView : RalsavoContentPage
    {
        public PlanView()
        {
			InitializeComponent ();
            BindingContext = new PlanViewModel(this);
        }
	}
}
