/*
 * Builds the claim form page in code: a header, read-only policy fields, claimant and currency
 * pickers, travel and contact fields, five attachment rows and a send button, all bound by path to
 * the SubmitClaimViewModel that the constructor sets as binding context. Which field groups show
 * follows the IsVisibleBnd_1, IsVisibleBnd_2 and IsVisibleCurrency bindings. Styles and colours
 * come from page resources first, then application resources, and texts come from the Translate
 * extension.
 */
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubmitClaimView : RalsavoContentPage
    {
        private ILanguageService LanguageService { get; set; }

        public SubmitClaimView()
        {
            InitializeComponent();

            LanguageService = ObteRio.LanguageService.Instance;

            // Sets the back-button label shown on pages pushed from here, such as the bank details.
            NavigationPage.SetBackButtonTitle(this, LanguageService.Translate("back_button", false));

            // The view model is handed this page and set after the controls exist, so every path
            // bound in InitializeComponent resolves against it at once.
            BindingContext = new SubmitClaimViewModel(this);
        }

        /// <summary>
        /// Binding paths are plain strings, so renamed view model members fail silently. The
        /// attachment loop needs File1–File5 and SelectFile1Command–SelectFile5Command to exist.
        /// </summary>
        private void InitializeComponent()
        {
            BackgroundColor = (Color)FindStaticResource("GrayRalsavo");

            var root = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var backgroundImage = new Image
            {
                Source = (ImageSource)new EmbeddedImage { ResourceId = "ObteRio.Resources.Images.login-stretch.jpg" }.ProvideValue(null),
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            backgroundImage.SetBinding(VisualElement.IsVisibleProperty, "ImBeautiful");
            AbsoluteLayout.SetLayoutFlags(backgroundImage, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(backgroundImage, new Rectangle(1, 1, 1, 1));
            root.Children.Add(backgroundImage);

            var content = new StackLayout
            {
                Padding = new Thickness(25),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            AbsoluteLayout.SetLayoutFlags(content, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(content, new Rectangle(1, 1, 1, 1));

            var scroll = new ScrollView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            var scrollContent = new StackLayout();

            // Header
            var headerFrame = new Frame
            {
                CornerRadius = 5,
                BackgroundColor = (Color)FindStaticResource("PrimaryColor"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Padding = new Thickness(1, 1)
            };
            var headerBackground = new StackLayout
            {
                BackgroundColor = (Color)FindStaticResource("PrimaryColor"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(20, 15)
            };
            var header = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(20, 0)
            };
            var headerGrid = new Grid { HorizontalOptions = LayoutOptions.CenterAndExpand };
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30, GridUnitType.Star) });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(70) });
            var headerImage = new Image
            {
                Source = "heading__claims.png",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Aspect = Aspect.AspectFit
            };
            Grid.SetRow(headerImage, 0);
            Grid.SetColumn(headerImage, 1);
            headerGrid.Children.Add(headerImage);
            header.Children.Add(headerGrid);
            var titleLayout = new StackLayout();
            titleLayout.Children.Add(new Label
            {
                Style = (Style)FindStaticResource("DashboardTitleLabelStyle"),
                Text = Translated("claim_form"),
                HorizontalOptions = LayoutOptions.CenterAndExpand
            });
            header.Children.Add(titleLayout);
            headerBackground.Children.Add(header);
            headerFrame.Content = headerBackground;
            scrollContent.Children.Add(headerFrame);

            // Form
            var formFrame = new Frame
            {
                CornerRadius = 5,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            var formLayout = new StackLayout();

            var claimsHeader = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(8, 1, 8, 1),
                VerticalOptions = LayoutOptions.Start
            };
            claimsHeader.Children.Add(new Label
            {
                Text = Translated("claims"),
                TextColor = (Color)FindStaticResource("PrimaryColor"),
                Font = Font.SystemFontOfSize(14, FontAttributes.Bold)
            });
            var underline = new BoxView
            {
                BackgroundColor = (Color)FindStaticResource("PrimaryColor"),
                HeightRequest = 3,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(underline, 4);
            claimsHeader.Children.Add(underline);
            formLayout.Children.Add(claimsHeader);

            var fields = new StackLayout { Padding = new Thickness(8, 1, 8, 1) };

            fields.Children.Add(CreateTitleLabel("policy_data_no_policy"));
            var policyNumberEntry = new LineEntry { Style = (Style)FindStaticResource("EntryText"), IsEnabled = false };
            policyNumberEntry.SetBinding(Entry.TextProperty, "PolicyNumber");
            ConfigureLineEntry(policyNumberEntry);
            fields.Children.Add(policyNumberEntry);

            fields.Children.Add(CreateTitleLabel("policy_data_owner"));
            var holderNameEntry = new LineEntry { Style = (Style)FindStaticResource("EntryText"), IsEnabled = false };
            holderNameEntry.SetBinding(Entry.TextProperty, "HolderName");
            ConfigureLineEntry(holderNameEntry);
            fields.Children.Add(holderNameEntry);

            var agentNameLabel = CreateTitleLabel("policy_data_agent_name");
            agentNameLabel.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleBnd_2");
            fields.Children.Add(agentNameLabel);
            var agentNameEntry = new LineEntry { Style = (Style)FindStaticResource("EntryText"), IsEnabled = false };
            agentNameEntry.SetBinding(Entry.TextProperty, "AgentName");
            agentNameEntry.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleBnd_2");
            ConfigureLineEntry(agentNameEntry);
            fields.Children.Add(agentNameEntry);

            var agencyNameLabel = CreateTitleLabel("agency_name");
            agencyNameLabel.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleBnd_2");
            fields.Children.Add(agencyNameLabel);
            var agencyNameEntry = new LineEntry { Style = (Style)FindStaticResource("EntryText"), IsEnabled = false };
            agencyNameEntry.SetBinding(Entry.TextProperty, "AgencyName");
            agencyNameEntry.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleBnd_2");
            ConfigureLineEntry(agencyNameEntry);
            fields.Children.Add(agencyNameEntry);

            fields.Children.Add(CreateTitleLabel("claimant"));
            var memberPicker = new Picker { ItemDisplayBinding = new Binding("ClientName") };
            memberPicker.SetBinding(Picker.ItemsSourceProperty, "Members");
            memberPicker.SetBinding(Picker.SelectedItemProperty, "MemberSelected");
            fields.Children.Add(memberPicker);

            var currencyLabel = CreateTitleLabel("currency");
            currencyLabel.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleCurrency");
            fields.Children.Add(currencyLabel);
            var currencyPicker = new Picker { ItemDisplayBinding = new Binding("ObjectName") };
            currencyPicker.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleCurrency");
            currencyPicker.SetBinding(Picker.ItemsSourceProperty, "Currencies");
            currencyPicker.SetBinding(Picker.SelectedItemProperty, "CurrencySelected");
            fields.Children.Add(currencyPicker);

            var descriptionLabel = CreateTitleLabel("description");
            descriptionLabel.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleBnd_2");
            fields.Children.Add(descriptionLabel);
            var descriptionEditor = new Editor { HeightRequest = 150 };
            descriptionEditor.SetBinding(Editor.TextProperty, "Description");
            descriptionEditor.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleBnd_2");
            fields.Children.Add(descriptionEditor);

            var reasonLabel = CreateTitleLabel("reason_claim");
            reasonLabel.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleBnd_1");
            fields.Children.Add(reasonLabel);
            var reasonPicker = new Picker { ItemDisplayBinding = new Binding("ObjectName") };
            reasonPicker.SetBinding(Picker.ItemsSourceProperty, "ReasonClaim2");
            reasonPicker.SetBinding(Picker.SelectedItemProperty, "ReasonClaimSelected");
            reasonPicker.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleBnd_1");
            fields.Children.Add(reasonPicker);

            var travelLayout = new StackLayout { Orientation = StackOrientation.Vertical };
            travelLayout.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleBnd_1");
            travelLayout.Children.Add(CreateTitleLabel("departure_date"));
            var departureDatePicker = new DatePicker { Format = "dd/MM/yyyy" };
            departureDatePicker.SetBinding(DatePicker.DateProperty, "DepartureDate");
            travelLayout.Children.Add(departureDatePicker);
            travelLayout.Children.Add(CreateTitleLabel("amount_claim"));
            var amountEntry = new LineEntry
            {
                FontFamily = (string)FindStaticResource("FontRegular"),
                Keyboard = Keyboard.Numeric,
                IsEnabled = true
            };
            amountEntry.SetBinding(Entry.TextProperty, "AmountClaim");
            ConfigureLineEntry(amountEntry);
            travelLayout.Children.Add(amountEntry);
            travelLayout.Children.Add(CreateTitleLabel("type_currency"));
            var typeCurrencyEntry = new LineEntry
            {
                FontFamily = (string)FindStaticResource("FontRegular"),
                IsEnabled = true
            };
            typeCurrencyEntry.SetBinding(Entry.TextProperty, "TypeCurrency");
            ConfigureLineEntry(typeCurrencyEntry);
            travelLayout.Children.Add(typeCurrencyEntry);
            fields.Children.Add(travelLayout);

            var bankInfoButton = new Button
            {
                Style = (Style)FindStaticResource("PrimaryButton"),
                Text = Translated("bank_info_title")
            };
            bankInfoButton.SetBinding(Button.CommandProperty, "BankInfoCommand");
            fields.Children.Add(bankInfoButton);

            var contactLabel = CreateTitleLabel("contact_information");
            contactLabel.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleBnd_1");
            fields.Children.Add(contactLabel);

            var emailLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            emailLayout.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleBnd_1");
            emailLayout.Children.Add(new Image { Aspect = Aspect.AspectFit, Source = "profile__email.png", WidthRequest = 18 });
            var emailEntry = new LineEntry
            {
                FontFamily = (string)FindStaticResource("FontRegular"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsEnabled = true
            };
            emailEntry.SetBinding(Entry.TextProperty, "ClientEmail");
            ConfigureLineEntry(emailEntry);
            emailLayout.Children.Add(emailEntry);
            fields.Children.Add(emailLayout);

            var phoneLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            phoneLayout.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleBnd_1");
            phoneLayout.Children.Add(new Image { Aspect = Aspect.AspectFit, Source = "profile__phone.png", WidthRequest = 18 });
            var phoneEntry = new LineEntry
            {
                FontFamily = (string)FindStaticResource("FontRegular"),
                Keyboard = Keyboard.Numeric,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsEnabled = true
            };
            phoneEntry.SetBinding(Entry.TextProperty, "ClientPhone");
            ConfigureLineEntry(phoneEntry);
            phoneLayout.Children.Add(phoneEntry);
            fields.Children.Add(phoneLayout);

            // Attachments
            for (int fileNumber = 1; fileNumber <= 5; fileNumber++)
            {
                var fileRow = new StackLayout { Orientation = StackOrientation.Horizontal };
                if (fileNumber > 1)
                    fileRow.HorizontalOptions = LayoutOptions.Fill;

                var fileNameEntry = new Entry
                {
                    IsEnabled = false,
                    Style = (Style)FindStaticResource("EntryText"),
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                fileNameEntry.SetBinding(Entry.TextProperty, "File" + fileNumber + ".FileName");
                fileRow.Children.Add(fileNameEntry);

                var selectFileButton = new Button
                {
                    Style = (Style)FindStaticResource("PrimaryButton"),
                    Image = "search.png",
                    HorizontalOptions = LayoutOptions.End,
                    WidthRequest = 40
                };
                selectFileButton.SetBinding(Button.CommandProperty, "SelectFile" + fileNumber + "Command");
                fileRow.Children.Add(selectFileButton);

                fields.Children.Add(fileRow);
            }

            var sendButton = new Button
            {
                Style = (Style)FindStaticResource("PrimaryButton"),
                Text = Translated("send")
            };
            sendButton.SetBinding(Button.CommandProperty, "SendCommand");
            fields.Children.Add(sendButton);

            formLayout.Children.Add(fields);
            formFrame.Content = formLayout;
            scrollContent.Children.Add(formFrame);
            scroll.Content = scrollContent;
            content.Children.Add(scroll);
            root.Children.Add(content);

            SetValue(RalsavoContentPage.PageContentProperty, root);
        }

        private Label CreateTitleLabel(string key)
        {
            return new Label
            {
                Text = Translated(key),
                Style = (Style)FindStaticResource("PolicyViewTitle")
            };
        }

        /// <summary>
        /// Gives each LineEntry the form's single-line look, with a resource colour while focused.
        /// </summary>
        private void ConfigureLineEntry(LineEntry entry)
        {
            entry.SetValue(LineEntry.LineModeProperty, true);
            entry.SetValue(LineEntry.PlaceholderColorProperty, Color.FromHex("#CCCCCC"));
            entry.SetValue(LineEntry.BorderColorProperty, Color.FromHex("#DDDDDD"));
            entry.BorderColorFocused = (Color)FindStaticResource("primaryColor");
        }

        /// <summary>
        /// Page-level resources win over application resources. A key found in neither makes the
        /// application lookup throw rather than return null.
        /// </summary>
        private object FindStaticResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            return Application.Current.Resources[key];
        }

        private static string Translated(string key)
        {
            // The extension is called with a null service provider.
            return (string)new Translate { Key = key }.ProvideValue(null);
        }
    }
}
