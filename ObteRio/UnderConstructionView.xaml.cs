/*
 * Loads the page's XAML layout, then binds it to a new UnderConstructionViewModel instance per
 * page.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
	public partial class UnderConstructionView : ContentPage
    {
		public UnderConstructionView ()
		{
			InitializeComponent ();

            this.BindingContext = new UnderConstructionViewModel();
		}		
	}
}
