using Xamarin.Forms;

using Xamarin.Forms.Xaml;

namespace ObteRio
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class IdCardUSView : RalsavoContentPage
	{
		/// <summary>
		///  Allow to access the Language Service 
		/// </summary>
		ILanguageService LanguageService { get; set; }

		/// <summary>Set the names for accessing the View Model and 
		/// setting the back navigation</summary>
		public IdCardUSView()
		{
			// Builds the XAML tree first, so the list view exists before the binding context is
			// set below.
			InitializeComponent();
			LanguageService = ObteRio.LanguageService.Instance;
			NavigationPage.SetBackButtonTitle(this, LanguageService.Translate("back_button", false));
			// The view model gets this page; the list binds lstMembersUS and SelectedItem two-way.
			BindingContext = new IdCardUSViewModel(this);
		}
	}
}
