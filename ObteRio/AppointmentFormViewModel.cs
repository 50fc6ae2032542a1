/*
 * Drives an appointment request form for one policy member. The constructor fills the name, birth
 * date, age, email and address fields from the member, the session policy and an earlier consult,
 * and builds every picker list with a placeholder or default first entry. SearchStates is called
 * with the chosen residence country; it reloads the States list and decides whether the state
 * picker or the free-text state entry is used. The bound CreateConsultCommand runs CreateConsult,
 * which reads all these fields, posts them to WebService.CreateConsult and reports the outcome.
 * PickerStatus and EntryStatus, set by SearchStates, decide which state value it sends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ObteRio
{
    public class AppointmentFormViewModel : BaseViewModel
    {
        public bool ImBeautiful { get; set; }

        public ContentPage Page { get; private set; }
        public PolicyMember policyMember { get; private set; }
        public Policy _policy { get; private set; }

        /// <summary>
        /// Raw result of the last successful SearchStates call, kept between calls and read only
        /// inside SearchStates.
        /// </summary>
        private GalbetraStates[] StatesSearch;

        public string FirstName { get; private set; }
        public string LastName { get; private set; }
        public string DateBirth { get; private set; }
        public int Age { get; set; } = 0;

        public string Height { get; set; } = "";
        public string Weight { get; set; } = "";
        public string Street { get; set; } = "";
        public string ZipCode { get; set; } = "";
        public string ErrorDescription { get; set; } = "";
        public string EmailSend { get; set; } = "";

        public List <StandarObjectList> PreferenceConnect { get; private set; } = new List<StandarObjectList>();
        public StandarObjectList PreferenceConnectSelected { get; set; }

        public List<StandarObjectList> CountriesResidence { get; private set; } = new List<StandarObjectList>();
        public StandarObjectList CountryResidenceSelected { get; set; }

        public string State { get; set; } = "";
        public List<StandarObjectList> States { get; private set; } = new List<StandarObjectList>();
        public StandarObjectList StateSelected { get; set; }

        public string PhoneNumber { get; set; } = "";

        public List <StandarObjectList> CountriesService { get; private set; } = new List<StandarObjectList>();
        public StandarObjectList CountryServiceSelected { get; set; }

        public string ConsultReason { get; set; } = "";

        public List<StandarObjectList> Symptoms { get; private set; } = new List<StandarObjectList>();
        public StandarObjectList SymptomsSelected { get; set; }

        public List<StandarObjectList> Allergies { get; private set; } = new List<StandarObjectList>();
        public StandarObjectList AllergieSelected { get; set; }

        public List<StandarObjectList> MedicalConditions { get; private set; } = new List<StandarObjectList>();
        public StandarObjectList MedicalConditionSelected { get; set; }

        public List<StandarObjectList> CurrentMedication { get; private set; } = new List<StandarObjectList>();
        public StandarObjectList CurrentMedicationSelected { get; set; }

        /// <summary>
        /// Set true only when the computed Age is below 18.
        /// </summary>
        public bool isVisibleDependent { get; set; }

        /// <summary>
        /// PickerStatus and EntryStatus are both false until SearchStates runs. CreateConsult sends
        /// the picked state only when PickerStatus is true and EntryStatus is false; otherwise it
        /// sends the typed State text.
        /// </summary>
        public bool PickerStatus { get; set; }
        public bool EntryStatus { get; set; }
        /// <summary>
        /// IsEntry and Backgroundcolor lock or unlock the address inputs together: editable and
        /// white, or read-only and grey.
        /// </summary>
        public bool IsEntry { get; set; }

        public Color Backgroundcolor { get; set; }
        public Color BackgroundcolorEmail { get; set; }
        /// <summary>
        /// The email field is shown only for members whose SegmentCode differs from the OWNER
        /// value; IsEnableEmailSend and BackgroundcolorEmail lock it when a consult email already
        /// exists.
        /// </summary>
        public bool IsVisibleEmailSend { get; set; }
        public bool IsEnableEmailSend { get; set; }

        public ICommand CreateConsultCommand { get; private set; }

        public AppointmentFormViewModel(ContentPage page, 
                                        PolicyMember _policyMember, 
                                        GalbetraCountries[] galbetraCountries,
                                        GalbetraSymptoms[] galbetraSymptoms, Consult consult)
        {
            ImBeautiful = Session.ImBeautiful;

            Page = page;
            FirstName = _policyMember.Name;
            LastName = _policyMember.LastName;
            DateBirth = _policyMember.BirthDateFormated;
            PickerStatus = false;
            EntryStatus = false;
            policyMember = _policyMember;
            isVisibleDependent = false;
            IsVisibleEmailSend = false;
            IsEnableEmailSend = true;
            BackgroundcolorEmail = Color.FromHex("#FFFFFF");

            // The session must hold a Policy under "policy", or the cast gives null; the owner
            // branch below reads _policy.ClientEmail.
            _policy = Session.Content["policy"] as Policy;

            // DateTime.Parse throws if the member's birth date string can't be parsed, so the view
            // model is never built in that case.
            DateTime birthDate = DateTime.Parse(_policyMember.BirthDate);
            int nowdate = int.Parse(DateTime.Now.ToString("yyyyMMdd"));   
            int dateBirth = int.Parse(birthDate.ToString("yyyyMMdd"));
            // Both dates become yyyyMMdd integers, so dividing their difference by 10000 drops the
            // month-day part and leaves whole years. A birthday not yet reached this year borrows
            // from the year digits: a difference of 299999 gives 29, while 300000 gives 30.
            int age = (nowdate - dateBirth) /10000;

            if (policyMember.SegmentCode != _._("OWNER"))
            {
                IsVisibleEmailSend = true;
                // A consult email that isn't empty is prefilled and locked with a grey background;
                // an empty one leaves the field editable and white.
                if (consult.Email != "")
                {
                    EmailSend = consult.Email;
                    IsEnableEmailSend = false;
                    BackgroundcolorEmail = Color.FromHex("#BBBBBB");
                }
            }
            else
                EmailSend = _policy.ClientEmail;

            Age = age;
            // Under 18 shows the dependent section; 18 or older hides it.
            if (Age < 18)
            {
                isVisibleDependent = true;
            }
            else
            {
                isVisibleDependent = false;
            }

            Street = consult.Direccion;
            ZipCode = consult.ZipCode;
            // Only a consult with no street, zip code and residence country leaves the address
            // editable; any one of them being set locks the whole address in grey.
            if (consult.Direccion == "" && consult.ZipCode == "" && consult.PaisConsulta == "")
            {
                IsEntry = true;
                Backgroundcolor = Color.FromHex("#FFFFFF");
            }
            else
            {
                IsEntry = false;
                Backgroundcolor = Color.FromHex("#BBBBBB");
            }

            List<StandarObjectList> ConnectPreferences;
            // ObjectIds "0" to "3" are what CreateConsult sends as "advdprf"; the entry at index 0
            // is the default.
            ConnectPreferences = new List<StandarObjectList>()
            {
                new StandarObjectList { ObjectId = "0", ObjectName = _._("no_preference") },
                new StandarObjectList { ObjectId = "1", ObjectName = _._("first_available") },
                new StandarObjectList { ObjectId = "2", ObjectName = _._("audio") },
                new StandarObjectList { ObjectId = "3", ObjectName = _._("video") },
            };
            PreferenceConnect = ConnectPreferences;
            PreferenceConnectSelected = ConnectPreferences[0];

            List<StandarObjectList> Countries;
            Countries = new List<StandarObjectList>();
            // The placeholder has ObjectId "" and no ObjectType. For real countries, ObjectType
            // carries the numeric Id as text, which CreateConsult sends as "cc".
            Countries.Add(new StandarObjectList { ObjectId = "", ObjectName = _._("select_option") });
            foreach (GalbetraCountries element in galbetraCountries)
            {
                Countries.Add(new StandarObjectList { ObjectId = element.IdString, ObjectName = element.Name, ObjectType = element.Id.ToString()});
            }
            CountriesResidence = Countries;

            if (consult.PaisConsulta == "")
                CountryResidenceSelected = Countries[0];
            else
            {
                // Find returns null when no country has this ObjectId, leaving no selection;
                // CreateConsult reads it with ?. for that reason.
                CountryResidenceSelected = Countries.Find(e => e.ObjectId == consult.PaisConsulta);
            } 

            // The residence and service pickers share the same list object, each with its own
            // selection; the service picker always starts on the placeholder.
            CountriesService = Countries;
            CountryServiceSelected = Countries[0];

            List<StandarObjectList> _Symptoms;
            _Symptoms = new List<StandarObjectList>();
            _Symptoms.Add(new StandarObjectList { ObjectId = "", ObjectName = _._("select_option") });
            foreach (GalbetraSymptoms element in galbetraSymptoms)
            {
                _Symptoms.Add(new StandarObjectList { ObjectId = element.Id.ToString(), ObjectName = _._(element.Name) });
            }
            // Ordena la lista de sintomas alfabeticamente.
            Symptoms = _Symptoms.OrderBy(x => x.ObjectName).ToList();
            // The placeholder object is also in the sorted Symptoms list, so selecting it from
            // _Symptoms still matches a picker item, though after sorting it need not be first.
            SymptomsSelected = _Symptoms[0];

            List<StandarObjectList> yesNoOptions;
            // One list object serves all three yes/no pickers. The ObjectIds "None" and "Yes" are
            // the values sent, not the displayed names.
            yesNoOptions = new List<StandarObjectList>()
            {
                new StandarObjectList { ObjectId = "None", ObjectName = _._("no") },
                new StandarObjectList { ObjectId = "Yes", ObjectName = _._("yes") },
            };
            Allergies = yesNoOptions;
            AllergieSelected = yesNoOptions[0];

            MedicalConditions = yesNoOptions;
            MedicalConditionSelected = yesNoOptions[0];

            CurrentMedication = yesNoOptions;
            CurrentMedicationSelected = yesNoOptions[0];

            // States holds only the placeholder until SearchStates replaces it.
            States.Add(new StandarObjectList { ObjectId = "", ObjectName = _._("select_option") });
            StateSelected = States[0];

            CreateConsultCommand = new Command(async () => await CreateConsult());
        }

        /// <summary>
        /// Loads the states of the chosen country of residence: with states the picker shows,
        /// without them the free-text State entry does.
        /// </summary>
        public async Task SearchStates(StandarObjectList country)
        {
            // The placeholder country sends an empty "ctry". A null country throws
            // NullReferenceException here, before any request is made.
            var parameters = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("ctry", country.ObjectId) };
            try
            {
                StatesSearch = await WebService.GetStatesGalbetra(Session.Content["jwt"] as string, parameters);
            }
            catch (WebserviceException ex)
            {
                // On a service error the previous States, selection and picker/entry flags stay
                // unchanged.
                await PageService.DisplayAlert(_._("error_ocurred"), ex.Message, _._("accept"));
                return;
            }
            // A new list is built rather than added to the old one, so the notification below
            // hands the bound picker a new ItemsSource.
            var states = new List<StandarObjectList> { new StandarObjectList { ObjectId = "", ObjectName = _._("select_option") } };
            foreach (GalbetraStates element in StatesSearch)
            {
                states.Add(new StandarObjectList { ObjectId = element.IdString, ObjectName = element.Name });
            }
            States = states;
            StateSelected = states[0];
            // More than the placeholder means the country has states, so the picker is used; with
            // none, only the free-text entry is enabled.
            PickerStatus = states.Count > 1;
            EntryStatus = !PickerStatus;
            // These are plain auto-properties, so bindings see the new values only through these
            // explicit notifications.
            OnPropertyChanged(nameof(States));
            OnPropertyChanged(nameof(StateSelected));
            OnPropertyChanged(nameof(PickerStatus));
            OnPropertyChanged(nameof(EntryStatus));
        }

        private async Task CreateConsult()
        {
            // Busy state and a hidden back button stop the user leaving mid-request; each handled
            // outcome below restores both before showing its alert.
            Page.IsBusy = true;
            NavigationPage.SetHasBackButton(Page, false);

            List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("fn", FirstName),
                new KeyValuePair<string, string>("ln", LastName),
                new KeyValuePair<string, string>("db", DateBirth),
                new KeyValuePair<string, string>("addr", Street),
                new KeyValuePair<string, string>("zp", ZipCode),
                new KeyValuePair<string, string>("ctry", CountryResidenceSelected?.ObjectId),
            };
            // "rgncl" is the selected state's id when the picker is active, and the typed State
            // text otherwise.
            if (PickerStatus == true && EntryStatus == false)
            {
                parameters.Add(new KeyValuePair<string, string>("rgncl", StateSelected?.ObjectId));
            }
            else
            {
                parameters.Add(new KeyValuePair<string, string>("rgncl", State));
            }
            parameters.Add(new KeyValuePair<string, string>("pph", PhoneNumber));
            // "cc" is the residence country's numeric Id kept in ObjectType; with the placeholder
            // or no selection, it is null.
            parameters.Add(new KeyValuePair<string, string>("cc", CountryResidenceSelected?.ObjectType));
            // "phtp" and "crTp" are always sent as the constant "0".
            parameters.Add(new KeyValuePair<string, string>("phtp", "0"));
            parameters.Add(new KeyValuePair<string, string>("prblm", ConsultReason));
            parameters.Add(new KeyValuePair<string, string>("crTp", "0"));
            parameters.Add(new KeyValuePair<string, string>("smptms", SymptomsSelected?.ObjectId));
            // The symptom is sent both as its id ("smptms") and as the name shown in the picker
            // ("sintoma").
            parameters.Add(new KeyValuePair<string, string>("sintoma", SymptomsSelected?.ObjectName));
            parameters.Add(new KeyValuePair<string, string>("alrgs", AllergieSelected?.ObjectId));
            parameters.Add(new KeyValuePair<string, string>("prcnd", MedicalConditionSelected?.ObjectId));
            parameters.Add(new KeyValuePair<string, string>("currx", CurrentMedicationSelected?.ObjectId));
            parameters.Add(new KeyValuePair<string, string>("gndr", policyMember.Gender));
            parameters.Add(new KeyValuePair<string, string>("mrel", policyMember.SegmentCode));
            parameters.Add(new KeyValuePair<string, string>("rgnrs", CountryServiceSelected?.ObjectId));
            parameters.Add(new KeyValuePair<string, string>("member_id", policyMember.ClientNumber));
            parameters.Add(new KeyValuePair<string, string>("advdprf", PreferenceConnectSelected?.ObjectId));
            parameters.Add(new KeyValuePair<string, string>("eml", EmailSend));
            try
            {
                var response = await WebService.CreateConsult(Session.Content["jwt"] as string, parameters);
                // An "st" of 1 is treated as failure and any other integer as success. Only
                // WebserviceException is caught below, so a non-integer "st" throws out of this
                // method.
                if (int.Parse(response.Data["st"].ToString()) == 1)
                {
                    Page.IsBusy = false;
                    NavigationPage.SetHasBackButton(Page, true);
                    // The server's "err" text is shown when present; otherwise a generic error
                    // message is shown.
                    if (response.Data["err"] != null)
                    {
                        await PageService.DisplayAlert(_._("error_ocurred"), response.Data["err"].ToString(), _._("accept"));
                    }
                    else
                    {
                        await PageService.DisplayAlert(_._("error_ocurred"), _._("error"), _._("accept"));
                    }
                }
                else
                {
                    Page.IsBusy = false;
                    NavigationPage.SetHasBackButton(Page, true);
                    await PageService.DisplayAlert(_._("success"), _._("success_message_pay"), _._("accept"));
                    // After a success alert the form page is popped off the navigation stack.
                    await PageService.PopAsync();
                }
            }
            catch (WebserviceException ex)
            {
                // On a service exception the page stays open with its data intact, so the user can
                // retry.
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
                await PageService.DisplayAlert(_._("error_ocurred"), ex.Message, _._("accept"));
            }        

        }
    }
}
