/*
 * Page that keeps the given tabbed page and binds to a new LanguageViewModel.
 */
using Xamarin.Forms;

namespace ObteRio
{
    public partial class LanguageView : ContentPage
    {
		TabbedPage _tabbedPage;

        public LanguageView(TabbedPage tabs)
        {
			_tabbedPage = tabs;

            InitializeComponent();

			BindingContext = new LanguageViewModel();
        }
    }
}
