/*
 * Code-behind for a compiled-XAML Xamarin.Forms page that builds its controls and binds them to a
 * view model holding the page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;

namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CallBackFuncionalityView : RalsavoContentPage
    {
        public CallBackFuncionalityView ()
		{
			InitializeComponent ();
            // Set after InitializeComponent so the XAML bindings exist when the view model, which
            // receives this page, is attached.
            BindingContext = new CallBackFuncionalityViewModel(this);
        }
    }
}
