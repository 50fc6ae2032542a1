/*
 * Builds a claim detail popup in code: a card that scales in, holding a two-column grid of
 * translated captions and bound claim values, a back button, and a busy overlay with a spinner
 * bound to IsRunning. The constructor builds the layout first and then sets a
 * ClaimDetailPopupModel as binding context, which all the path bindings read from. OnAppearing
 * calls the model's CheckCanComment each time the popup shows. The status row is fixed at grid row
 * 0, while every other row takes its position from the model's RowGrid.
 */
using Xamarin.Forms;
using Rg.Plugins.Popup.Pages;

namespace ObteRio
{
    public partial class ClaimDetailPopup : PopupPage
    {

        ClaimDetailPopupModel _bindingContext;
		public ClaimDetailPopup (Claim claim)
        {
            InitializeComponent ();

            // The model receives this page as well as the claim, so it must be created after
            // InitializeComponent has built the page.
            _bindingContext = new ClaimDetailPopupModel(this, claim);
            BindingContext = _bindingContext;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, not once in the constructor, so the comment permission is
            // re-evaluated each time the popup is shown again.
            _bindingContext.CheckCanComment();
        }

		/// <summary>
		/// Builds the tree from the inside out and adds the overlay and spinner after the card, so
		/// they draw above it whenever IsRunning is true.
		/// </summary>
		private void InitializeComponent()
		{
			CloseWhenBackgroundIsClicked = true;
			Rg.Plugins.Popup.Animations.ScaleAnimation animation = new Rg.Plugins.Popup.Animations.ScaleAnimation();
			animation.PositionIn = Rg.Plugins.Popup.Enums.MoveAnimationOptions.Center;
			animation.PositionOut = Rg.Plugins.Popup.Enums.MoveAnimationOptions.Center;
			animation.ScaleIn = 1.2;
			animation.ScaleOut = 0.8;
			animation.DurationIn = 400;
			animation.DurationOut = 300;
			animation.EasingIn = Easing.SinOut;
			animation.EasingOut = Easing.SinIn;

            animation.HasBackgroundAnimation = true;
			Animation = animation;

			Grid grid = new Grid
			{
				ColumnSpacing = 0,
				RowSpacing = 0,
				Padding = new Thickness(0, 15, 0, 15)
			};
			for (int row = 0; row < 15; row++)
			{
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			}
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });

			StackLayout stateCaptionCell = CreateCell(0, CreateCaption("policy_data_state"));
			Grid.SetRow(stateCaptionCell, 0);
			grid.Children.Add(stateCaptionCell);
			StackLayout stateValueCell = CreateCell(1, CreateValue("Status"));
			Grid.SetRow(stateValueCell, 0);
			grid.Children.Add(stateValueCell);

			AddRow(grid, 0, CreateCaption("claim_number"), CreateValue("ClaimNumber"));
			AddRow(grid, 1, CreateCaption("claimant"), CreateValue("ClientName"));
			AddRow(grid, 2, CreateCaption("received_date"), CreateValue("ReceivedDate"));
			AddRow(grid, 3, CreateCaption("history_date_busqueda"), CreateValue("ServiceDateFrom"));
			AddRow(grid, 4, CreateCaption("service_date_to"), CreateValue("ServiceDateTo"));
			AddRow(grid, 5, CreateCaption("billed_amount"), CreateValue("BilledAmount"));
			AddRow(grid, 6, CreateCaption("pay_amount"), CreateValue("PaidAmount"));
			AddRow(grid, 7, CreateCaption("numfact_busqueda"), CreateValue("BillNumber"));
			AddRow(grid, 8, CreateCaption("amount_not_ineligible"), CreateValue("AmountNotIneligible"));
			AddRow(grid, 9, CreateCaption("provider_name"), CreateValue("ProviderName"));
			AddRow(grid, 10, CreateCaption("deductible_amount"), CreateValue("DeductibleAmount"));

			Label pendingCaption = CreateCaption("status_pendiente");
			pendingCaption.SetBinding(VisualElement.IsVisibleProperty, "StatusPendientePresenta");
			Label pendingValue = CreateValue("StatusPendiente");
			pendingValue.SetBinding(VisualElement.IsVisibleProperty, "StatusPendientePresenta");
			AddRow(grid, 11, pendingCaption, pendingValue);

			AddRow(grid, 12, CreateCaption("receiving_bank_currency"), CreateValue("OtraMoneda"));

			Label ineligibleCaption = CreateCaption("code_notineligible");
			ineligibleCaption.SetBinding(VisualElement.IsVisibleProperty, "CodigoIneligiblePresenta");
			Label ineligibleValue = CreateValue("Codigo");
			ineligibleValue.SetBinding(VisualElement.IsVisibleProperty, "CodigoIneligiblePresenta");
			AddRow(grid, 13, ineligibleCaption, ineligibleValue);

			Button backButton = new Button
			{
				Style = (Style)Resource("PrimaryButton"),
				Text = Translated("back_button"),
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			backButton.SetBinding(Button.CommandProperty, "CancelCommand");

			StackLayout buttonPanel = new StackLayout { Padding = new Thickness(8, 1, 8, 1) };
			buttonPanel.Children.Add(backButton);

			StackLayout detailPanel = new StackLayout { Padding = new Thickness(1, 1, 1, 1) };
			detailPanel.Children.Add(grid);
			detailPanel.Children.Add(buttonPanel);

			StackLayout cardContent = new StackLayout
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
			cardContent.Children.Add(detailPanel);

			CardView card = new CardView
			{
				Padding = new Thickness(20),
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Center,
				Content = cardContent
			};

			StackLayout cardHost = new StackLayout
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Center
			};
			AbsoluteLayout.SetLayoutFlags(cardHost, AbsoluteLayoutFlags.All);
			AbsoluteLayout.SetLayoutBounds(cardHost, new Rectangle(0.5, 0.5, 0.8, 1));
			cardHost.Children.Add(card);

			BoxView busyOverlay = new BoxView
			{
				BackgroundColor = (Color)Resource("PrimaryColorAlpha"),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			busyOverlay.SetBinding(VisualElement.IsVisibleProperty, "IsRunning");
			AbsoluteLayout.SetLayoutFlags(busyOverlay, AbsoluteLayoutFlags.All);
			AbsoluteLayout.SetLayoutBounds(busyOverlay, new Rectangle(0, 0, 1, 1));

			ActivityIndicator busyIndicator = new ActivityIndicator
			{
				Color = (Color)Resource("SecondaryColor")
			};
			busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsRunning");
			AbsoluteLayout.SetLayoutFlags(busyIndicator, AbsoluteLayoutFlags.PositionProportional);
			AbsoluteLayout.SetLayoutBounds(busyIndicator, new Rectangle(0.5, 0.5, 46, 46));

			AbsoluteLayout root = new AbsoluteLayout
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill
			};
			root.Children.Add(cardHost);
			root.Children.Add(busyOverlay);
			root.Children.Add(busyIndicator);

			Content = root;
		}

		private static void AddRow(Grid grid, int index, Label caption, Label value)
		{
			// Row position comes from the bound RowGrid[index] value rather than a fixed index, so
			// the binding context decides where each row lands.
			string rowPath = "RowGrid[" + index + "]";

			// Both cells bind the same path, so a caption and its value always share a row; with
			// the model's RowGrid of 1 to 14, index 13 lands on row 14, the last of the 15 rows.
			StackLayout captionCell = CreateCell(0, caption);
			captionCell.SetBinding(Grid.RowProperty, rowPath);
			grid.Children.Add(captionCell);

			StackLayout valueCell = CreateCell(1, value);
			valueCell.SetBinding(Grid.RowProperty, rowPath);
			grid.Children.Add(valueCell);
		}

		/// <summary>
		/// The label is centred vertically so captions and values in one row line up.
		/// </summary>
		private static StackLayout CreateCell(int column, Label label)
		{
			StackLayout cell = new StackLayout { Padding = new Thickness(2) };
			Grid.SetColumn(cell, column);
			label.VerticalOptions = LayoutOptions.CenterAndExpand;
			cell.Children.Add(label);
			return cell;
		}

		private static Label CreateCaption(string translationKey)
		{
			return new Label
			{
				Text = Translated(translationKey),
				Style = (Style)Resource("ClaimDetailText")
			};
		}

		private static Label CreateValue(string path)
		{
			Label label = new Label { Style = (Style)Resource("ClaimDetailTextData") };
			label.SetBinding(Label.TextProperty, path);
			return label;
		}

		private static string Translated(string key)
		{
			// ProvideValue is called with a null service provider, so Translate must resolve the
			// key without one.
			return (string)new Translate { Key = key }.ProvideValue(null);
		}

		private static object Resource(string key)
		{
			// The cast at each call site throws if the key is missing or holds another type.
			return Application.Current.Resources[key];
		}
    }
}
