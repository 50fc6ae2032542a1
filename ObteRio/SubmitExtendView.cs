/*
 * Xamarin.Forms page that loads its layout and then binds a new SubmitExtendViewModel, optionally
 * keeping the TabbedPage its caller passes in.
 */
using Xamarin.Forms;

namespace ObteRio
{
    public partial class SubmitExtendView : ContentPage
	{
		/// <summary>
		/// Stays null when the page is built with the parameterless constructor.
		/// </summary>
		TabbedPage _tabbedPage;
        public SubmitExtendView(TabbedPage tabs)
		{
			_tabbedPage = tabs;
            InitializeComponent();
            BindingContext = new SubmitExtendViewModel();
        }

        public SubmitExtendView()
      	{
            InitializeComponent();
            BindingContext = new SubmitExtendViewModel();
        }
	}
}
