/*
 * Popup page that builds its view model from the given provider data and itself, then swaps its
 * button for a busy indicator when clicked.
 */
using Rg.Plugins.Popup.Pages;

using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SendProviderNetworkMailView : PopupPage
    {
		/// <summary>
		/// Holds the view model with its concrete type; the same instance is also set as
		/// BindingContext.
		/// </summary>
		private SendProviderNetworkMailViewModel _bindingContext;

		public SendProviderNetworkMailView(ProviderNetworkData providerData)
        {
			InitializeComponent();
			_bindingContext = new SendProviderNetworkMailViewModel(this, providerData);
			BindingContext = _bindingContext;
		}

		public void OnButtonClick(object sender, EventArgs args) {
			indicator.IsVisible = true;
			button.IsVisible = false;
		}
	}
}
