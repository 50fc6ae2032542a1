/*
 * Builds an appointment request page entirely in code: a full-screen background image under a
 * padded scroll view that holds personal data, address and consultation fields, three question
 * rows and a send button. Almost every control binds by property path to the page's
 * BindingContext, which Country_Changed casts to AppointmentFormViewModel, and the send button
 * runs its CreateConsultCommand. Small static helpers build styled labels, entries and pickers
 * from application resources and translation keys, so those resources must be loaded before the
 * page is constructed.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;


using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppointmentFormView : RalsavoContentPage
    {
        /// <summary>
        /// The names are translated once, when the page is constructed, so a later language change
        /// does not update them.
        /// </summary>
        public ObservableCollection<string> Symptoms { get; set; } = new ObservableCollection<string>()
        {
            LanguageService.Instance.Translate("Pain"),
            LanguageService.Instance.Translate("fever"),
            LanguageService.Instance.Translate("Fatigue"),
            LanguageService.Instance.Translate("Nausea"),
            LanguageService.Instance.Translate("Vomiting"),
            LanguageService.Instance.Translate("Cough"),
            LanguageService.Instance.Translate("difficultyBreathing"),
            LanguageService.Instance.Translate("Headache")
        };

        /// <summary>
        /// The page is built entirely in code, so this call runs the local layout method.
        /// </summary>
        public AppointmentFormView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Child order sets the on-screen order, and each caption label is added right after its
        /// field so it sits under it. The background goes into the absolute layout first so the
        /// form draws over it, and both fill the page through proportional bounds of 0, 0, 1, 1.
        /// The finished tree is set through PageContentProperty rather than Content.
        /// </summary>
        void InitializeComponent()
        {
            BackgroundColor = GetResource<Color>("PrimaryColor");

            var background = new Image
            {
                Source = (ImageSource)new EmbeddedImage { ResourceId = "ObteRio.Resources.Images.login-stretch.jpg" }.ProvideValue(null),
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            background.SetBinding(VisualElement.IsVisibleProperty, "ImBeautiful");
            AbsoluteLayout.SetLayoutFlags(background, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(background, new Rectangle(0, 0, 1, 1));

            var title = new Label
            {
                Style = GetResource<Style>("HealthViewTitle"),
                Text = Translated("appointment_form"),
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            // Personal data
            var personalData = new StackLayout { Padding = new Thickness(8, 1, 8, 1) };
            personalData.Children.Add(ReadOnlyEntry("FirstName"));
            personalData.Children.Add(HealthLabel("first_name"));
            personalData.Children.Add(ReadOnlyEntry("LastName"));
            personalData.Children.Add(HealthLabel("last_name"));
            personalData.Children.Add(ReadOnlyEntry("DateBirth"));
            personalData.Children.Add(HealthLabel("date_birthday"));

            var emailEntry = HealthEntry("EmailSend");
            emailEntry.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleEmailSend");
            emailEntry.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundcolorEmail");
            emailEntry.SetBinding(VisualElement.IsEnabledProperty, "IsEnableEmailSend");
            personalData.Children.Add(emailEntry);

            var emailLabel = new Label { Text = "Email", Style = GetResource<Style>("LabelHealth") };
            emailLabel.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleEmailSend");
            personalData.Children.Add(emailLabel);

            var heightEntry = EditableEntry("Height");
            heightEntry.Keyboard = Keyboard.Numeric;
            heightEntry.SetBinding(VisualElement.IsVisibleProperty, "isVisibleDependent");
            personalData.Children.Add(heightEntry);

            var heightLabel = HealthLabel("height");
            heightLabel.SetBinding(VisualElement.IsVisibleProperty, "isVisibleDependent");
            personalData.Children.Add(heightLabel);

            var weightEntry = EditableEntry("Weight");
            weightEntry.Keyboard = Keyboard.Numeric;
            weightEntry.SetBinding(VisualElement.IsVisibleProperty, "isVisibleDependent");
            personalData.Children.Add(weightEntry);

            var weightLabel = HealthLabel("weight");
            weightLabel.SetBinding(VisualElement.IsVisibleProperty, "isVisibleDependent");
            personalData.Children.Add(weightLabel);

            var preferencePicker = HealthPicker("PreferenceConnect", "PreferenceConnectSelected");
            preferencePicker.BackgroundColor = Color.White;
            personalData.Children.Add(preferencePicker);
            personalData.Children.Add(HealthLabel("preference"));

            // Address
            var addressHeader = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(8, 10),
                VerticalOptions = LayoutOptions.Start
            };
            addressHeader.Children.Add(new Label { Text = Translated("AddressCh"), Style = GetResource<Style>("TextHealthCampo") });

            var address = new StackLayout { Padding = new Thickness(8, 1, 8, 1) };

            var streetEntry = AddressEntry("Street");
            streetEntry.SetBinding(VisualElement.IsEnabledProperty, "IsEntry");
            address.Children.Add(streetEntry);
            address.Children.Add(HealthLabel("street"));

            var countryPicker = HealthPicker("CountriesResidence", "CountryResidenceSelected");
            countryPicker.SelectedIndexChanged += Country_Changed;
            countryPicker.SetBinding(VisualElement.IsEnabledProperty, "IsEntry");
            countryPicker.SetBinding(VisualElement.BackgroundColorProperty, "Backgroundcolor");
            address.Children.Add(countryPicker);
            address.Children.Add(HealthLabel("country_residence"));

            var stateEntry = AddressEntry("State");
            stateEntry.SetBinding(VisualElement.IsVisibleProperty, "EntryStatus");
            stateEntry.IsEnabled = true;
            address.Children.Add(stateEntry);

            var statePicker = HealthPicker("States", "StateSelected");
            statePicker.SetBinding(VisualElement.IsVisibleProperty, "PickerStatus");
            statePicker.BackgroundColor = Color.White;
            address.Children.Add(statePicker);

            var stateLabel = new Label { Text = "State", Style = GetResource<Style>("LabelHealth") };
            stateLabel.SetBinding(VisualElement.IsVisibleProperty, "PickerStatus");
            address.Children.Add(stateLabel);

            var zipEntry = AddressEntry("ZipCode");
            zipEntry.SetBinding(VisualElement.IsEnabledProperty, "IsEntry");
            address.Children.Add(zipEntry);
            address.Children.Add(HealthLabel("zip_code"));

            var serviceCountryPicker = HealthPicker("CountriesService", "CountryServiceSelected");
            serviceCountryPicker.BackgroundColor = Color.White;
            address.Children.Add(serviceCountryPicker);
            address.Children.Add(HealthLabel("country_service_telemedicine"));

            // Contact and consultation
            var consultation = new StackLayout { Padding = new Thickness(8, 12) };

            var phoneEntry = EditableEntry("PhoneNumber");
            phoneEntry.SetValue(LineEntry.PlaceholderColorProperty, Color.FromHex("#CCCCCC"));
            consultation.Children.Add(phoneEntry);
            consultation.Children.Add(HealthLabel("phone_number"));

            var reasonEntry = EditableEntry("ConsultReason");
            reasonEntry.SetValue(LineEntry.PlaceholderColorProperty, Color.FromHex("#CCCCCC"));
            consultation.Children.Add(reasonEntry);
            consultation.Children.Add(HealthLabel("consult_reason"));

            var symptomsPicker = HealthPicker("Symptoms", "SymptomsSelected");
            symptomsPicker.BackgroundColor = Color.White;
            consultation.Children.Add(symptomsPicker);
            consultation.Children.Add(HealthLabel("symptoms"));

            var sendButton = new Button
            {
                Style = GetResource<Style>("SecondaryButton"),
                Text = Translated("send")
            };
            sendButton.SetBinding(Button.CommandProperty, "CreateConsultCommand");

            var form = new StackLayout { Padding = new Thickness(15, 0) };
            form.Children.Add(title);
            form.Children.Add(personalData);
            form.Children.Add(addressHeader);
            form.Children.Add(address);
            form.Children.Add(consultation);
            form.Children.Add(QuestionRow("question_allergies_telemedicine", "Allergies", "AllergieSelected"));
            form.Children.Add(QuestionRow("question_medical_conditions_telemedicine", "MedicalConditions", "MedicalConditionSelected"));
            form.Children.Add(QuestionRow("question_current_medication_telemedicine", "CurrentMedication", "CurrentMedicationSelected"));
            form.Children.Add(sendButton);

            var scroll = new ScrollView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = form
            };

            var container = new StackLayout
            {
                Padding = new Thickness(25),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            AbsoluteLayout.SetLayoutFlags(container, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(container, new Rectangle(0, 0, 1, 1));
            container.Children.Add(scroll);

            var root = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            root.Children.Add(background);
            root.Children.Add(container);

            SetValue(RalsavoContentPage.PageContentProperty, root);
        }

        static T GetResource<T>(string key)
        {
            // The indexer throws if the key is absent from the application resources, and the cast
            // throws if the stored value is of another type.
            return (T)Application.Current.Resources[key];
        }

        static string Translated(string key)
        {
            // Resolves the translation the same way the markup extension does in XAML, with no
            // service provider, so the result is only the looked-up string.
            return (string)new Translate { Key = key }.ProvideValue(null);
        }

        static Label HealthLabel(string translationKey)
        {
            return new Label
            {
                Text = Translated(translationKey),
                Style = GetResource<Style>("LabelHealth")
            };
        }

        static LineEntry HealthEntry(string textPath)
        {
            // Every entry helper below starts from this base, so a change here reaches every text
            // field on the form.
            var entry = new LineEntry
            {
                Style = GetResource<Style>("EntryText"),
                BorderColorFocused = GetResource<Color>("primaryColor")
            };
            // Paths resolve against the page's BindingContext at runtime; a misspelled path leaves
            // the field empty without any error.
            entry.SetBinding(Entry.TextProperty, textPath);
            // Line mode is off, so the entry draws a full border in the fixed grey instead of an
            // underline.
            entry.SetValue(LineEntry.LineModeProperty, false);
            entry.SetValue(LineEntry.BorderColorProperty, Color.FromHex("#DDDDDD"));
            return entry;
        }

        static LineEntry ReadOnlyEntry(string textPath)
        {
            var entry = HealthEntry(textPath);
            entry.BackgroundColor = Color.FromHex("#BBBBBB");
            // Identity fields are shown from the binding but can never be edited on this form.
            entry.IsEnabled = false;
            return entry;
        }

        static LineEntry EditableEntry(string textPath)
        {
            var entry = HealthEntry(textPath);
            // Callers may still add bindings afterwards, as the height and weight fields do to
            // bind their visibility.
            entry.BackgroundColor = Color.White;
            entry.IsEnabled = true;
            return entry;
        }

        static LineEntry AddressEntry(string textPath)
        {
            var entry = HealthEntry(textPath);
            // The background follows the view model's Backgroundcolor path, which the residence
            // country picker also binds, so those controls change colour together.
            entry.SetBinding(VisualElement.BackgroundColorProperty, "Backgroundcolor");
            entry.SetValue(LineEntry.PlaceholderColorProperty, Color.FromHex("#CCCCCC"));
            return entry;
        }

        static Picker HealthPicker(string itemsPath, string selectedPath)
        {
            // Each item shown by these pickers must expose an ObjectName property, or its row
            // shows no text.
            var picker = new Picker { ItemDisplayBinding = new Binding("ObjectName") };
            picker.SetBinding(Picker.ItemsSourceProperty, itemsPath);
            // SelectedItem binds two-way by default, so a choice made by the user is written back
            // to the selectedPath property.
            picker.SetBinding(Picker.SelectedItemProperty, selectedPath);
            return picker;
        }

        static StackLayout QuestionRow(string translationKey, string itemsPath, string selectedPath)
        {
            var question = HealthLabel(translationKey);
            question.HorizontalOptions = LayoutOptions.StartAndExpand;
            question.VerticalOptions = LayoutOptions.CenterAndExpand;

            // The question label expands to take the free width, so the answer picker sits at the
            // right end of the row.
            var answer = HealthPicker(itemsPath, selectedPath);
            answer.HorizontalOptions = LayoutOptions.End;
            answer.VerticalOptions = LayoutOptions.CenterAndExpand;
            answer.BackgroundColor = Color.White;

            // A horizontal stack places the question first and the answer picker after it.
            var row = new StackLayout
            {
                Padding = new Thickness(8, 8),
                Orientation = StackOrientation.Horizontal
            };
            row.Children.Add(question);
            row.Children.Add(answer);
            return row;
        }

        /// <summary>
        /// SelectedIndex is -1 when the picker has no selection, for example while its items source
        /// is being replaced; a chosen country loads its states.
        /// </summary>
        async void Country_Changed(object sender, EventArgs e)
        {
            // Only the residence country picker subscribes to this handler, so the sender is
            // always that picker.
            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;

            if (selectedIndex != -1)
            {
                // The selected item is passed on only when it is a StandarObjectList, and any
                // other type arrives as null.
                await (BindingContext as AppointmentFormViewModel).SearchStates(picker.SelectedItem as StandarObjectList);
            }
        }
     
    }
  
}
