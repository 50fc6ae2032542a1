/*
 * Popup page that passes itself and the provider data to its view model, and on a button click
 * swaps the button for a busy indicator.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendProviderMailView : PopupPage
    {
        SendProviderMailViewModel _bindingContext;

        public SendProviderMailView(ProviderData providerData)
        {
            InitializeComponent();

            // The same view model instance is stored in the field and used as BindingContext, so
            // XAML bindings and code-behind share it.
            _bindingContext = new SendProviderMailViewModel(this, providerData);
            BindingContext = _bindingContext;
        }

        public void OnButtonClick(Object sender, EventArgs args)
        {
            // Hiding the button while the indicator shows stops it from being pressed again.
            indicator.IsVisible = true;
            button.IsVisible = false;
        }
    }
}
