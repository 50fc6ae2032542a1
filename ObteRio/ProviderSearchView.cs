/*
 * A search page builds its view model from the given search choices and makes it the binding
 * context. Country picker changes go to the view model asynchronously. On each appearance it
 * listens for type, specialty and agreement choices sent through MessagingCenter, shows each
 * choice's text in its entry and hands the picked item to the view model.
 */
using System;

using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProviderSearchView : RalsavoContentPage
    {
        private ILanguageService LanguageService { get; set; }
        /// <summary>
        /// Set in the constructor before the page can raise events, so the handlers and callbacks
        /// below may use it without a null check.
        /// </summary>
        ProviderSearchViewModel providerSearch;

        public ProviderSearchView(ProviderSearch searchChoices)
        {
            InitializeComponent();

            this.LanguageService = ObteRio.LanguageService.Instance;

            // The translated title labels the back button of pages pushed on top of this one.
            NavigationPage.SetBackButtonTitle(this, LanguageService.Translate("back_button"));

            providerSearch = new ProviderSearchViewModel(this, searchChoices);
            this.BindingContext = providerSearch;

        }

        /// <summary>
        /// Event handlers must return void, so the picker does not wait for this call to finish.
        /// </summary>
        async void Country_Changed(object sender, EventArgs e)
        {
            await providerSearch.select_country();
        }

        protected override void OnAppearing()
		{
			base.OnAppearing();

            // The sender object carries the picked item, the string its display text; the label is
            // set here because entryType has no binding. Each appearance drops the subscriptions of
            // the one before, so every message runs its handler once.
            MessagingCenter.Unsubscribe<object, string>(this, "type");
            MessagingCenter.Unsubscribe<object, string>(this, "specialite");
            MessagingCenter.Unsubscribe<object, string>(this, "agreement");
            MessagingCenter.Subscribe<object, string>(this, "type", (obj, s) => {
                entryType.Text = s;

                providerSearch.GetDataSelectType(obj);
            });

            MessagingCenter.Subscribe<object, string>(this, "specialite", (obj, s) => {
                entrySpecialite.Text = s;

                providerSearch.GetDataSelectSpecialite(obj);
            });

            MessagingCenter.Subscribe<object, string>(this, "agreement", (obj, s) => {
                entryAgreement.Text = s;

                providerSearch.GetDataSelectAgreement(obj);
            });
        }

	}
}
