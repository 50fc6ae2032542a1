/*
 * Drives a provider search screen. The constructor turns the choices held by a ProviderSearch into
 * picker lists, each headed by a localized "all" entry with id "0", and wires commands that open a
 * multiple-selection popup for types, specialities or agreements. The GetDataSelect* methods take
 * the popup's selections back and keep the chosen ids or texts. select_country reloads the city
 * list when the country changes. Search sends name, specialities, country, city, language and
 * types to the web service, then opens the result page with the chosen agreements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using Xamarin.Essentials;
using Xamarin.Forms;

namespace ObteRio
{
    public class ProviderSearchViewModel : BaseViewModel
    {

        #region Properties

        public bool ImBeautiful { get; set; }
        /// <summary>
        /// Last city response from the service; select_country overwrites it on each call.
        /// </summary>
        public ProviderCity[] CitySearch;
        /// <summary>
        /// Last search result, kept after Search has passed it to the result page.
        /// </summary>
        public ProviderData[] _ProviderData;

        public ContentPage Page { get; private set; }
        public ProviderSearch ProviderSearch { get; private set; }

        /// <summary>
        /// Raw choices from ProviderSearch; the matching list below without the underscore is what
        /// the pickers show.
        /// </summary>
        public List<Provider> Specialites_ { get; private set; } = new List<Provider>();
        public List<StandarObjectList> Specialites { get; private set; } = new List<StandarObjectList>();
        public StandarObjectList SpecialiteSelected { get; set; }

        public List<Provider> Countries_ { get; private set; } = new List<Provider>();
        public List<StandarObjectList> Countries { get; private set; } = new List<StandarObjectList>();
        public StandarObjectList CountrySelected { get; set; }

        public List<Provider> Agreements_ { get; private set; } = new List<Provider>();
        public List<StandarObjectList> Agreements { get; private set; } = new List<StandarObjectList>();
        public StandarObjectList AgreementSelected { get; set; }

        public List<Provider> Providertypes_ { get; private set; } = new List<Provider>();
        public List<StandarObjectList> Providertypes { get; private set; } = new List<StandarObjectList>();
        public StandarObjectList ProvidertypeSelected { get; set; }

        public List<StandarObjectList> Cities { get; private set; } = new List<StandarObjectList>();
        public StandarObjectList CitySelected { get; set; }
        public string ProviderName { get; set; }

        /// <summary>
        /// Selections handed back by the popup through the GetDataSelect* methods; each call
        /// replaces the whole list.
        /// </summary>
        public List<MultipleSelect> ProviderTypesList { get; private set; } = new List<MultipleSelect>();
        public List<MultipleSelect> SpecialiteTypesList { get; private set; } = new List<MultipleSelect>();
        public List<MultipleSelect> AgreementTypesList { get; private set; } = new List<MultipleSelect>();

        /// <summary>
        /// Values that Search sends or passes on: ids for types and specialities, display texts for
        /// agreements.
        /// </summary>
        public List<string> ListIdTypes { get; private set; } = new List<string>();
        public List<string> ListIdSpecialites { get; private set; } = new List<string>();
        public List<string> ListIdAgreements { get; private set; } = new List<string>();

        public ICommand SearchCommand { get; private set; }
        public ICommand SelectProviderTypeCommand { get; private set; }
        public ICommand SelectSpecialiteCommand { get; private set; }
        public ICommand SelectAgreementCommand { get; private set; }

        public ILanguageService Lang { get; private set; }

        #endregion

        #region Constructor

        public ProviderSearchViewModel(ContentPage page, ProviderSearch searchChoices)
        {
            Lang = ObteRio.LanguageService.Instance;
            // Copied once at construction, so later changes to Session.ImBeautiful are not seen
            // here.
            ImBeautiful = Session.ImBeautiful;
            Page = page;
            ProviderName = "";

            Specialites_ = searchChoices.SpecialitesSearch();
            Countries_ = searchChoices.CountriesSearch();
            Agreements_ = searchChoices.AgreementsSearch();
            Providertypes_ = searchChoices.ProvidertypesSearch();

            List<StandarObjectList> tmpSpecialities = new List<StandarObjectList>();
            tmpSpecialities.Add(new StandarObjectList { ObjectId = "0", ObjectName = _._("all") });
            foreach (var item in Specialites_)
            {
                tmpSpecialities.Add(new StandarObjectList { ObjectId = item.Identifiant, ObjectName = item.Libelle });
            }
            Specialites = tmpSpecialities;

            var countries = new List<StandarObjectList>();
            countries.Add(new StandarObjectList { ObjectId = "0", ObjectName = _._("all") });
            foreach (var item in Countries_)
            {
                countries.Add(new StandarObjectList { ObjectId = item.Identifiant, ObjectName = item.Libelle });
            }
            Countries = countries;
            // Country starts on "all" (id "0"); the other pickers get no default selection here.
            CountrySelected = countries[0];


            var tmpAgreements = new List<StandarObjectList>();
            tmpAgreements.Add(new StandarObjectList { ObjectId = "0", ObjectName = _._("all") });
            foreach (var item in Agreements_)
            {
                // Every agreement entry gets the same id "1", so GetDataSelectAgreement keeps the
                // Text of each selection rather than its Id.
                tmpAgreements.Add(new StandarObjectList { ObjectId = "1", ObjectName = item.Accord });
            }
            Agreements = tmpAgreements;


            var tmpProviderTypes = new List<StandarObjectList>();
            tmpProviderTypes.Add(new StandarObjectList { ObjectId = "0", ObjectName = _._("all") });
            foreach (var item in Providertypes_)
            {
                tmpProviderTypes.Add(new StandarObjectList { ObjectId = item.Identifiant, ObjectName = item.Libelle });
            }
            Providertypes = tmpProviderTypes;


            // Cities starts with only the "all" entry; select_country fills it with the chosen
            // country's cities.
            Cities.Add(new StandarObjectList { ObjectId = "0", ObjectName = _._("all") });
            CitySelected = Cities[0];



            // The other three commands only open the popup with a list and a key; the picked items
            // come back through the matching GetDataSelect* method.
            SearchCommand =  new Command(async () => await Search());
            SelectProviderTypeCommand = new Command(async () => await MultipleSelect(Providertypes, "type"));
            SelectSpecialiteCommand = new Command(async () => await MultipleSelect(Specialites, "specialite"));
            SelectAgreementCommand = new Command(async () => await MultipleSelect(Agreements, "agreement"));
        }


        public void GetDataSelectType(object DataProvider)
        {
            // A null argument leaves the list null and keeps the previous ids, but change is still
            // raised. Any value that is not a List<MultipleSelect> makes the cast throw.
            ProviderTypesList = (List<MultipleSelect>)DataProvider;
            if (DataProvider != null)
            {
                // Cleared before refilling, so the ids always match the latest selection and are
                // never added on top of earlier ones.
                ListIdTypes.Clear();
                foreach (var item in ProviderTypesList)
                {
                    ListIdTypes.Add(item.Id);
                }
            }
            OnPropertyChanged("ListIdTypes");
        }

        public void GetDataSelectSpecialite(object DataProvider)
        {
            SpecialiteTypesList = (List<MultipleSelect>)DataProvider;
            if (DataProvider != null)
            {
                ListIdSpecialites.Clear();
                foreach (var item in SpecialiteTypesList)
                {
                    ListIdSpecialites.Add(item.Id);
                }
            }
            OnPropertyChanged("ListIdSpecialites");
        }

        public void GetDataSelectAgreement(object DataProvider)
        {
            AgreementTypesList = (List<MultipleSelect>)DataProvider;
            if (DataProvider != null)
            {
                ListIdAgreements.Clear();
                foreach (var item in AgreementTypesList)
                {
                    // Text, not Id, because every agreement entry shares id "1". Search compares
                    // these texts with the localized "all".
                    ListIdAgreements.Add(item.Text);
                }
            }
            OnPropertyChanged("ListIdAgreements");
        }

        private async Task MultipleSelect(List<StandarObjectList> DataSelect, string select)
        {
            // The boolean argument is passed straight to PageService.PushPopupAsync; the popup
            // gets the list and the key naming the field it selects.
            await PageService.PushPopupAsync(new MultipleSelectView(DataSelect, select), true);
        }

        /// <summary>
        /// Loads the cities of the chosen country, after the "all" entry, and selects "all".
        /// </summary>
        public async Task select_country()
        {
            try
            {
                List<KeyValuePair<string, string>> cityFields = new List<KeyValuePair<string, string>>();
                // With "all" selected this sends id "0"; with no selection the value is null.
                cityFields.Add(new KeyValuePair<string, string>("pays", CountrySelected?.ObjectId));
                CitySearch = await WebService.GetCity(Session.Content["jwt"] as string, cityFields);

                var cities = new List<StandarObjectList>();
                cities.Add(new StandarObjectList { ObjectId = "0", ObjectName = _._("all") });
                foreach (var item in CitySearch)
                {
                    cities.Add(new StandarObjectList { ObjectId = item.Identifiant, ObjectName = item.Libelle });
                }
                // Assigns a new list instead of filling the old one, then raises change so the
                // bound picker picks up the new list.
                Cities = cities;
                OnPropertyChanged("Cities");
                // Selection is set after the list change is raised, so the selected item is
                // already in the list the picker holds.
                CitySelected = cities[0];
                OnPropertyChanged("CitySelected");
            }
            catch (WebserviceException ex)
            {
                // Only WebserviceException is caught here. Cities and CitySelected keep their
                // earlier values.
                await PageService.DisplayAlert(_._("message_information"), ex.Message, _._("accept"), null);
            }
        }

        async Task Search()
        {
            // Busy and no back button while the request runs; every branch below that finishes
            // restores both.
            Page.IsBusy = true;
            NavigationPage.SetHasBackButton(Page, false);

            // Both pickers start on "all", so this fails only if a binding has set a selection to
            // null.
            if (CountrySelected != null && CitySelected != null)
            {
                List<string> agreementSelect = new List<string>();
                // The id lists go out as JSON arrays, for example ["3","7"], or "[]" when nothing
                // was chosen.
                string ProviderType = Newtonsoft.Json.JsonConvert.SerializeObject(ListIdTypes);
                string Specialities = Newtonsoft.Json.JsonConvert.SerializeObject(ListIdSpecialites);

                List<KeyValuePair<string, string>> providerFields = new List<KeyValuePair<string, string>>();
                providerFields.Add(new KeyValuePair<string, string>("nom", ProviderName));
                providerFields.Add(new KeyValuePair<string, string>("specialites", Specialities));
                providerFields.Add(new KeyValuePair<string, string>("pays", CountrySelected?.ObjectId));
                providerFields.Add(new KeyValuePair<string, string>("ville", CitySelected?.ObjectId));
                providerFields.Add(new KeyValuePair<string, string>("lang", Lang.Current));
                // Agreements are not sent to the service; they go to the result page instead.
                providerFields.Add(new KeyValuePair<string, string>("providertypes", ProviderType));

                // With no selection, or a selection that includes the localized "all",
                // agreementSelect stays empty. For example, ["all"] gives an empty list and
                // ["X","Y"] passes both. When it is assigned, the result page gets the same list
                // object, not a copy.
                if (ListIdAgreements.Count() != 0 && !ListIdAgreements.Contains(_._("all")))
                {
                    agreementSelect = ListIdAgreements;
                }

                try
                {
                    _ProviderData = await WebService.GetProviderData(Session.Content["jwt"] as string, providerFields);

                    // The back button comes back only after the result page has been pushed.
                    await PageService.PushAsync(new ProviderSearchResultView(_ProviderData, agreementSelect));

                    NavigationPage.SetHasBackButton(Page, true);
                    Page.IsBusy = false;
                }
                catch (WebserviceException ex)
                {
                    Page.IsBusy = false;
                    NavigationPage.SetHasBackButton(Page, true);
                    await PageService.DisplayAlert(_._("message_information"), ex.Message, _._("accept"), null);
                }
            }
            else
            {
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
                // Shown when a country or city is missing; no request is made.
                await PageService.DisplayAlert(_._("error_ocurred"), _._("campos_llenos"), _._("accept"), null);
            }
        }

        #endregion

    }
}
