/*
 * Backs a provider search form. The constructor turns the choices from ProviderSearch into id/name
 * lists for pickers, and puts an "all" entry at the head of the country and city lists. Two
 * commands open multiple-select popups for provider types and specialites. GetDataSelectType and
 * GetDataSelectSpecialite take the chosen items and rebuild the id lists that Search later sends.
 * select_country reloads the cities for the chosen country. Search posts every filter with the
 * session token and opens a result page, keeping the page busy and without a back button while the
 * request runs.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace ObteRio
{
    public class NetworkProviderSearchViewModel : BaseViewModel
    {

        #region Properties

        public bool ImBeautiful { get; set; }

        public ContentPage Page { get; private set; }
        public ProviderSearch ProviderSearch { get; private set; }

        public StandarObjectList SpecialiteSelected { get; set; }

        /// <summary>
        /// Raw Provider entries from the search choices; the StandarObjectList list below is the
        /// same data as ObjectId/ObjectName pairs for binding.
        /// </summary>
        public List<Provider> Specialites_ { get; private set; } = new List<Provider>();
        public List<StandarObjectList> Specialites { get; private set; } = new List<StandarObjectList>();

        public StandarObjectList CountrySelected { get; set; }
        public List<Provider> Countries_ { get; private set; } = new List<Provider>();
        public List<StandarObjectList> Countries { get; private set; } = new List<StandarObjectList>();

        public StandarObjectList AgreementSelected { get; set; }

        public StandarObjectList ProvidertypeSelected { get; set; }
        public List<Provider> Providertypes_ { get; private set; } = new List<Provider>();
        public List<StandarObjectList> Providertypes { get; private set; } = new List<StandarObjectList>();

        public StandarObjectList CitySelected { get; set; }
        public List<StandarObjectList> Cities { get; private set; } = new List<StandarObjectList>();

        public string ProviderName { get; set; }
        #endregion

        #region Commands
        public ICommand SearchCommand { get; private set; }
        public ICommand SelectProviderTypeCommand { get; private set; }
        public ICommand SelectSpecialiteCommand { get; private set; }

        public ILanguageService Lang { get; private set; }

        #endregion

        /// <summary>
        /// Holds the cities from the latest select_country call and is replaced on each call.
        /// </summary>
        public ProviderCity[] CitySearch;

        public ProviderNetworkData[] _ProviderData;

        public List<MultipleSelect> ProviderTypesList { get; private set; } = new List<MultipleSelect>();
        public List<MultipleSelect> SpecialiteTypesList { get; private set; } = new List<MultipleSelect>();

        /// <summary>
        /// Ids chosen in the provider type popup, sent by Search as a JSON array; an empty list is
        /// sent as "[]".
        /// </summary>
        public List<string> ListIdTypes { get; private set; } = new List<string>();
        public List<string> ListIdSpecialites { get; private set; } = new List<string>();

        public NetworkProviderSearchViewModel(ContentPage page, ProviderSearch searchChoices)
        {
            Lang = ObteRio.LanguageService.Instance;

            ImBeautiful = Session.ImBeautiful;

            Page = page;

            ProviderName = "";
            Specialites_ = searchChoices.SpecialitesSearch();
            Countries_ = searchChoices.CountriesSearch();
            Providertypes_ = searchChoices.ProvidertypesSearch();



            var specialites = new List<StandarObjectList>(){ };
            foreach (var specialite in Specialites_)
            {
                specialites.Add(new StandarObjectList() { ObjectId = specialite.Identifiant, ObjectName = specialite.Libelle });
            }
            Specialites = specialites;

            //Pais

            var paises = new List<StandarObjectList>() { };
            // The "all" entry has an empty ObjectId, so choosing it sends "" as the country.
            paises.Add(new StandarObjectList() { ObjectId = "", ObjectName = _._("all") });
            foreach (var country in Countries_)
            {
                paises.Add(new StandarObjectList() { ObjectId = country.Identifiant, ObjectName = country.Libelle });
            }
            Countries = paises;
            // Starting on "all" means the null check in Search passes unless a binding clears the
            // selection.
            CountrySelected = paises[0];



            //Providertypes
            var providertypes = new List<StandarObjectList>() { };
            foreach (var providerType in Providertypes_)
            {
                providertypes.Add(new StandarObjectList() { ObjectId = providerType.Identifiant, ObjectName = providerType.Libelle });
            }
            Providertypes = providertypes;


            //Cities
            Cities.Add(new StandarObjectList() { ObjectId = "", ObjectName = _._("all") });
            CitySelected = Cities[0];

            // The Command runs the async lambda without awaiting it, so the UI thread is not
            // blocked while Search runs.
            SearchCommand = new Command(async () =>
            {
                await Search();
            });

            SelectProviderTypeCommand = new Command(async () =>
             {
                 // The "type" and "specialite" strings tell the shared popup which list it is
                 // handling.
                 await MultipleSelect(Providertypes, "type");

             });

            SelectSpecialiteCommand = new Command(async () =>
            {

                await MultipleSelect(Specialites, "specialite");

            });
        }


        /// <summary>
        /// DataProvider is cast straight to List&lt;MultipleSelect&gt;, so any other type throws
        /// InvalidCastException. On null, ProviderTypesList becomes null but ListIdTypes keeps its
        /// earlier ids. Example: two items with Id "3" and "7" give ListIdTypes ["3","7"]. The
        /// change notice is raised in either case.
        /// </summary>
        public void GetDataSelectType(Object DataProvider)
        {


            ProviderTypesList = (List<MultipleSelect>)DataProvider;
            if (DataProvider != null)
            {
                ListIdTypes.Clear();
                foreach (var pro in ProviderTypesList)
                {
                    ListIdTypes.Add(pro.Id);
                }

            }
            OnPropertyChanged("ListIdTypes");

        }


        /// <summary>
        /// Works like GetDataSelectType, but for specialites; on null, ListIdSpecialites keeps its
        /// earlier ids.
        /// </summary>
        public void GetDataSelectSpecialite(Object DataProvider)
        {

            SpecialiteTypesList = (List<MultipleSelect>)DataProvider;
            if (DataProvider != null)
            {
                ListIdSpecialites.Clear();
                foreach (var pro in SpecialiteTypesList)
                {
                    ListIdSpecialites.Add(pro.Id);
                }

            }

            OnPropertyChanged("ListIdSpecialites");

        }


        #region Methods

        /// <summary>
        /// Opens MultipleSelectView as an animated popup over the current page and returns once it
        /// is pushed, not when the user closes it.
        /// </summary>
        async Task MultipleSelect(List<StandarObjectList> DataSelect, string select)
        {
            await PageService.PushPopupAsync(new MultipleSelectView(DataSelect, select), true);
        }

        /// <summary>
        /// Loads the cities of the chosen country, after the "all" entry, and selects "all".
        /// </summary>
        public async Task select_country()
        {
            try
            {
                var collection = new List<KeyValuePair<string, string>>();
                // With no country selected the value sent is null.
                collection.Add(new KeyValuePair<string, string>("country", CountrySelected?.ObjectId));
                // The token is read with "as string", so a non-string session value gives a null
                // token and does not throw.
                CitySearch = await WebService.GetCityNetwork(Session.Content["jwt"] as string, collection);

                var cities = new List<StandarObjectList>() { };
                cities.Add(new StandarObjectList() { ObjectId = "", ObjectName = _._("all") });
                foreach (var city in CitySearch)
                {
                    cities.Add(new StandarObjectList() { ObjectId = city.Identifiant, ObjectName = city.Libelle });
                }
                // A new list is assigned rather than the old one changed, and Cities is announced
                // before CitySelected. This lets the binding see the new items before the
                // selection is set to one of them.
                Cities = cities;
                OnPropertyChanged("Cities");
                CitySelected = cities[0];
                OnPropertyChanged("CitySelected");
            }
            catch (WebserviceException ex)
            {
                await PageService.DisplayAlert(_._("message_information"), ex.Message, _._("accept"), null);
            }
        }

        async Task Search()
        {


            // The busy flag and the hidden back button are set before the request, and each branch
            // below puts both back.
            Page.IsBusy = true;
            NavigationPage.SetHasBackButton(Page, false);

            // A null country or city skips the request and goes to the "campo_ciudad" alert in the
            // else branch.
            if (CountrySelected != null && CitySelected != null)
            {

            // Both id lists go out as JSON text inside form fields, for example ["3","7"], and are
            // not repeated keys.
            var providertypes = JsonConvert.SerializeObject(ListIdTypes);
            var specialites = JsonConvert.SerializeObject(ListIdSpecialites);

            var collection = new List<KeyValuePair<string, string>>();

            collection.Add(new KeyValuePair<string, string>("firstName", ProviderName));
            collection.Add(new KeyValuePair<string, string>("specialites", specialites));
            collection.Add(new KeyValuePair<string, string>("country", CountrySelected?.ObjectId));
            collection.Add(new KeyValuePair<string, string>("city", CitySelected?.ObjectId));
            // The current language code goes with the request, along with the other filters.
            collection.Add(new KeyValuePair<string, string>("lang", Lang.Current));
            collection.Add(new KeyValuePair<string, string>("providertypes", providertypes));
            try
            {

                _ProviderData = await WebService.GetProviderNetworkData(Session.Content["jwt"] as string, collection);
                // The result view is pushed with the returned array before this page's busy state
                // is cleared.
                await PageService.PushAsync(new NetworkProviderSearchResultView(_ProviderData));
            
                NavigationPage.SetHasBackButton(Page, true);
                Page.IsBusy = false;
                }
                catch (WebserviceException ex)
                {
                    // Busy state and back button are restored before the alert, so the page is
                    // usable while it shows.
                    Page.IsBusy = false;
                    NavigationPage.SetHasBackButton(Page, true);
                    await PageService.DisplayAlert(_._("message_information"), ex.Message, _._("accept"), null);

                }
            }
            else
            {
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
                await PageService.DisplayAlert(_._("message"), _._("campo_ciudad"), _._("accept"), null);
            }
        }

        #endregion


    }
}
