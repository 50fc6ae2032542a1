/*
 * Base class for view models: it gathers shared services and supplies the property-change
 * notification that bindings listen to. The constructor takes the language, options, web and
 * session services from their shared instances and creates a PageService for each view model, so
 * subclasses can use all of them from their own constructors onward. SetValue, OnPropertyChanged
 * and NotifyPropertyChanged all raise the same PropertyChanged event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Xamarin.Forms;


namespace ObteRio
{
	public class BaseViewModel : INotifyPropertyChanged
	{

		protected ILanguageService LanguageService { get; private set; }
		protected ILanguageService Translator { get; private set; }
		protected IPageService PageService { get; private set; }
		protected IOptionsProperties Options { get; private set; }
		protected IWebService WebService { get; private set; }
		protected ISessionService Session { get; private set; }
		// The short name the view models translate with: _._("key").
		protected ILanguageService _ => LanguageService;


		public BaseViewModel()
		{
			LanguageService = ObteRio.LanguageService.Instance;
			// Translator is assigned after LanguageService, so both properties refer to the same
			// instance.
			Translator = LanguageService;
			// Unlike the other services, PageService is a new object for each view model.
			PageService = new PageService();
			Options = ObteRio.OptionsProperties.Instance;
			WebService = ObteRio.WebService.instance;
			Session = ObteRio.SessionService.Instance;
		}

		#region INotifyPropertyChanged Implementation

		public event PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		protected void SetValue<T>(ref T backingField, T value, [CallerMemberName] string propertyName = null)
		{
			// Equal values return early, so assigning 5 to a field already holding 5 raises no
			// event.
			if (EqualityComparer<T>.Default.Equals(backingField, value))
			{
				return;
			}
			backingField = value;
			this.OnPropertyChanged(propertyName);
		}
		#endregion

		public object Resource(string resource)
		{
			// The lookup reads the resources of the application that PageService reports as current.
			Application actual = PageService.Current();
			return actual.Resources[resource];
		}

		protected void NotifyPropertyChanged([CallerMemberName]string propertyName = "")
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
