using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Animations;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;

using System.Net.Http;
using System.Net.Http.Headers;
using System.Timers;
using Xamarin.Essentials;

namespace ObteRio
{
    public partial class ClaimDetailPopup : PopupPage
    {

        ClaimDetailPopupModel _bindingContext;
		public ClaimDetailPopup (Claim claim)
        {
            InitializeComponent ();

            // The model receives this page as well as the claim, so it must be created after
            // InitializeComponent has built the page.
            _bindingContext = new ClaimDetailPopupModel(this, claim);
            BindingContext = _bindingContext;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, not once in the constructor, so the comment permission is
            // re-evaluated each time the popup is shown again.
            _bindingContext.CheckCanComment();
        }
        
    }
}
