/*
 * Page that loads its XAML layout, then binds a view model that receives this page.
 */
using Xamarin.Forms;

namespace ObteRio
{
	public partial class PreexistingConditionView : RalsavoContentPage
	{
		public PreexistingConditionView()
		{
			InitializeComponent();
			BindingContext = new PreexistingConditionViewModel(this);
		}
	}
}
