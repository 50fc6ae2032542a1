/*
 * Builds, once in the constructor, the card views for the claims it is given, which the page binds
 * through ClaimsStacks. Each card shows six labelled fields, a button that opens the claim in a
 * popup, and a separator line. A null or empty claims array gives no cards and sets the no-data
 * message.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ObteRio
{
    /// <summary>
    /// One card per claim found, each opening the claim's detail; a "no data" text when none was
    /// found.
    /// </summary>
    public class ClaimHistoryViewModel : BaseViewModel
    {
        public bool ImBeautiful { get; set; }

        public ContentPage Page { get; private set; }

        public Claim[] Claims { get; private set; }

        public string MensajeNoDatos { get; set; } = "";

        public List<View> ClaimsStacks { get; private set; } = new List<View>();

        public ClaimHistoryViewModel(ContentPage page, Claim[] claims)
        {
            ImBeautiful = Session.ImBeautiful;
            Page = page;
            // Null becomes an empty array, so both the loop and the Length check below work.
            Claims = claims ?? new Claim[0];
            foreach (Claim claim in Claims)
            {
                var card = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand };
                card.Children.Add(Row("claim_number", claim.ClaimNumber));
                card.Children.Add(Row("claimant", claim.ClientName));
                card.Children.Add(Row("policy_data_state", claim.Status));
                card.Children.Add(Row("history_date_busqueda", claim.ServiceDateFrom));
                card.Children.Add(Row("provider_name", claim.ProviderName));
                card.Children.Add(Row("billed_amount", claim.BilledAmount));
                // Each lambda captures that iteration's own claim, because a foreach variable is
                // fresh per iteration, so every button opens its own claim.
                card.Children.Add(new Button
                {
                    Text = _._("view_detail_claim"),
                    Style = Resource("PrimaryButton") as Style,
                    Command = new Command(async () => await ViewClaim(claim))
                });
                card.Children.Add(new BoxView { HeightRequest = 1, HorizontalOptions = LayoutOptions.Fill, Color = Color.FromHex("#cbcaca"), Margin = new Thickness { Top = 10, Bottom = 10 } });
                ClaimsStacks.Add(card);
            }
            if (Claims.Length == 0)
            {
                MensajeNoDatos = _._("no_datos");
            }
        }

        /// <summary>
        /// Pairs a bold, translated label 120 units wide with the raw value; for example, key
        /// "claimant" shows its translation followed by ": ".
        /// </summary>
        View Row(string key, string value)
        {
            return new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new Label { Text = _._(key) + ": ", Style = (Style)Resource("PolicyViewTitle"), FontFamily = Resource("FontBold").ToString(), WidthRequest = 120 },
                    new Label { Text = value, Style = (Style)Resource("ViewText") }
                }
            };
        }

        async Task ViewClaim(Claim claim)
        {
            await PageService.PushPopupAsync(new ClaimDetailPopup(claim), true);
        }
    }
}
