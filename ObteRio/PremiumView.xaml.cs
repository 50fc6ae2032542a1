/*
 * Builds the premium screen's visual tree in code, then binds it to a PremiumViewModel built from
 * the session's "policy" entry. The tree has a full-size background image behind a scrolling
 * column holding a header card with the bound premium and a detail card. The detail card holds a
 * striped two-column table, conditional notices and three buttons. Every SetBinding path resolves
 * against that view model. Styles and colors come through FindResource, and texts through
 * Translated.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PremiumView : RalsavoContentPage
    {
        public PremiumView()
        {
            InitializeComponent();
            // The session entry is cast directly, so a value that is not a Policy throws here. The
            // tree already exists when the context is set, so all of its bindings resolve against
            // the new view model at that point.
            BindingContext = new PremiumViewModel(this, (Policy)SessionService.Instance.Content["policy"]);
        }

        /// <summary>
        /// The background and the padded outer stack both use proportional bounds (0,0,1,1), so the
        /// scrolling content overlays the image at full size. The image is shown only while
        /// ImBeautiful is true.
        /// </summary>
        private void InitializeComponent()
        {
            BackgroundColor = (Color)FindResource("GrayRalsavo");

            var root = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var background = new Image
            {
                Source = (ImageSource)new EmbeddedImage { ResourceId = "ObteRio.Resources.Images.login-stretch.jpg" }.ProvideValue(null),
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            background.SetBinding(VisualElement.IsVisibleProperty, "ImBeautiful");
            AbsoluteLayout.SetLayoutFlags(background, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(background, new Rectangle(0d, 0d, 1d, 1d));
            root.Children.Add(background);

            var outer = new StackLayout
            {
                Padding = new Thickness(25d),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            AbsoluteLayout.SetLayoutFlags(outer, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(outer, new Rectangle(0d, 0d, 1d, 1d));

            var scroll = new ScrollView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var content = new StackLayout();

            // Header card
            var headerFrame = new Frame
            {
                CornerRadius = 5f,
                BackgroundColor = (Color)FindResource("PrimaryColor"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Padding = new Thickness(1d, 1d)
            };

            var headerPanel = new StackLayout
            {
                BackgroundColor = (Color)FindResource("PrimaryColor"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(20d, 15d)
            };

            var headerContent = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(20d, 0d)
            };

            var headingGrid = new Grid { HorizontalOptions = LayoutOptions.CenterAndExpand };
            headingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30, GridUnitType.Star) });
            headingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40, GridUnitType.Star) });
            headingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30, GridUnitType.Star) });
            headingGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(70) });

            var headingImage = new Image
            {
                Source = ImageSource.FromFile("heading__prima.png"),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Aspect = Aspect.AspectFit
            };
            Grid.SetRow(headingImage, 0);
            Grid.SetColumn(headingImage, 1);
            headingGrid.Children.Add(headingImage);
            headerContent.Children.Add(headingGrid);

            var titlePanel = new StackLayout();
            var titleLabel = new Label
            {
                Style = (Style)FindResource("DashboardTitleLabelStyle"),
                Text = Translated("dashboard_my_premium_title"),
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            titlePanel.Children.Add(titleLabel);

            var premiumLabel = new Label
            {
                Style = (Style)FindResource("DashboardDescriptionLabelStyle"),
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            premiumLabel.SetBinding(Label.TextProperty, "Premium");
            titlePanel.Children.Add(premiumLabel);

            headerContent.Children.Add(titlePanel);
            headerPanel.Children.Add(headerContent);
            headerFrame.Content = headerPanel;
            content.Children.Add(headerFrame);

            // Detail card
            var detailFrame = new Frame
            {
                CornerRadius = 5f,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var detailPanel = new StackLayout();

            var renewalPanel = new StackLayout
            {
                Style = (Style)FindResource("labelInfo"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            renewalPanel.SetBinding(VisualElement.IsVisibleProperty, "IsMsgRenovacion");
            renewalPanel.Children.Add(new Label
            {
                Text = Translated("notify_renew"),
                Style = (Style)FindResource("MessageText")
            });
            detailPanel.Children.Add(renewalPanel);

            var tablePanel = new StackLayout { Padding = new Thickness(8d, 1d, 8d, 1d) };
            var table = new Grid
            {
                ColumnSpacing = 0d,
                RowSpacing = 0d,
                Padding = new Thickness(0d, 10d, 0d, 10d)
            };
            table.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            table.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });

            var lightRow = Color.FromHex("#FAFAFA");
            var darkRow = Color.FromHex("#EEECED");
            AddRow(table, 0, "plan", "dato_plan", lightRow);
            AddRow(table, 1, "option", "dato_option", darkRow);
            AddRow(table, 2, "coverage", "dato_coverage", lightRow);
            AddRow(table, 3, "payment_frequency", "dato_payment_frequency", darkRow);
            AddRow(table, 4, "effective_date", "dato_effective_date", lightRow);
            AddRow(table, 5, "annual_renewal", "dato_annual_renewal", darkRow);
            AddRow(table, 6, "current_premium_without_tax", "dato_current_premium", lightRow);
            AddRow(table, 7, "status", "dato_status", darkRow);
            AddRow(table, 8, "annualized_premium_without_tax", "dato_annualized_premium", lightRow);

            tablePanel.Children.Add(table);
            detailPanel.Children.Add(tablePanel);

            var premiumNoticePanel = new StackLayout
            {
                Style = (Style)FindResource("labelInfo"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            premiumNoticePanel.Children.Add(new Label
            {
                Text = Translated("notify_premium"),
                Style = (Style)FindResource("MessageText")
            });
            detailPanel.Children.Add(premiumNoticePanel);

            var regionNoticePanel = new StackLayout
            {
                Style = (Style)FindResource("labelInfo"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            regionNoticePanel.SetBinding(VisualElement.IsVisibleProperty, "IsMsgBahamas");

            var regionNoticeLabel = new Label
            {
                Text = Translated("notify_bahamas"),
                Style = (Style)FindResource("MessageText")
            };
            regionNoticeLabel.SetBinding(VisualElement.IsVisibleProperty, "IsMsgBahamas_nogl");
            regionNoticePanel.Children.Add(regionNoticeLabel);

            var regionNoticeGlLabel = new Label
            {
                Text = Translated("notify_bahamas_gl"),
                Style = (Style)FindResource("MessageText")
            };
            regionNoticeGlLabel.SetBinding(VisualElement.IsVisibleProperty, "IsMsgBahamas_gl");
            regionNoticePanel.Children.Add(regionNoticeGlLabel);
            detailPanel.Children.Add(regionNoticePanel);

            var buttonPanel = new StackLayout
            {
                VerticalOptions = LayoutOptions.Start,
                Padding = new Thickness(0d, 10d, 0d, 10d)
            };
            buttonPanel.Children.Add(CreateButton("online_payments", "IsVisiblePayments", "PaymentDetailsCommand"));
            buttonPanel.Children.Add(CreateButton("check_payment_history", "IsVisiblePaymentHistory", "PaymentHistoryViewCommand"));
            buttonPanel.Children.Add(CreateButton("current_premium_detail", "IsVisiblePaymentHistory", "CurrentPremiumDetailCommand"));
            detailPanel.Children.Add(buttonPanel);

            detailFrame.Content = detailPanel;
            content.Children.Add(detailFrame);

            scroll.Content = content;
            outer.Children.Add(scroll);
            root.Children.Add(outer);

            SetValue(RalsavoContentPage.PageContentProperty, root);
        }

        /// <summary>
        /// Both cells of a row share one background color so the table reads as striped; callers
        /// alternate the two colors by row index.
        /// </summary>
        private void AddRow(Grid table, int row, string titleKey, string valuePath, Color rowColor)
        {
            var titleCell = new StackLayout
            {
                BackgroundColor = rowColor,
                Padding = new Thickness(3d)
            };
            Grid.SetColumn(titleCell, 0);
            Grid.SetRow(titleCell, row);
            titleCell.Children.Add(new Label
            {
                Text = Translated(titleKey),
                Style = (Style)FindResource("PolicyViewTitle"),
                VerticalOptions = LayoutOptions.CenterAndExpand
            });
            table.Children.Add(titleCell);

            var valueCell = new StackLayout
            {
                BackgroundColor = rowColor,
                Padding = new Thickness(3d)
            };
            Grid.SetColumn(valueCell, 1);
            Grid.SetRow(valueCell, row);
            var valueLabel = new Label
            {
                Style = (Style)FindResource("ViewText"),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // Only the value cell is bound; for example, row 0 shows the translated "plan" title
            // beside the "dato_plan" property.
            valueLabel.SetBinding(Label.TextProperty, valuePath);
            valueCell.Children.Add(valueLabel);
            table.Children.Add(valueCell);
        }

        /// <summary>
        /// Visibility and command are bound by path against the binding context, so a misspelled
        /// path fails silently and the button stays at its default state.
        /// </summary>
        private Button CreateButton(string textKey, string visiblePath, string commandPath)
        {
            var button = new Button
            {
                Style = (Style)FindResource("PrimaryButton"),
                Text = Translated(textKey)
            };
            button.SetBinding(VisualElement.IsVisibleProperty, visiblePath);
            button.SetBinding(Button.CommandProperty, commandPath);
            return button;
        }

        /// <summary>
        /// Looks in the page's own resources first, then falls back to the application's; the
        /// fallback indexer throws if the key is in neither, so every style and color key used here
        /// must exist somewhere.
        /// </summary>
        private object FindResource(string key)
        {
            object value;
            // A page without its own dictionary skips straight to the application lookup.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Resolves the key once at build time, so the text does not follow a later language
        /// change.
        /// </summary>
        private static string Translated(string key)
        {
            return (string)new Translate { Key = key }.ProvideValue(null);
        }
    }
}
