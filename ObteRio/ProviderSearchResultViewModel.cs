/*
 * Turns an array of providers into one accordion under a title, exposed in ButtonsProvider for the
 * page to show. The constructor filters the providers by the chosen agreements and sets the empty
 * flag. It maps each kept provider through GetProviderData into an accordion entry whose rows come
 * from Row, then binds the accordion. ProviderName and Telephones are static, so other code can
 * format a provider the same way. Each entry's mail button pushes a popup for its provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using static ObteRio.Accordion;

namespace ObteRio
{
    /// <summary>
    /// View model for the provider search results: one accordion entry per provider with its
    /// details and a mail button, built like the network results. The agreements chosen on the
    /// search page keep only the providers that hold one of them; an empty list keeps all.
    /// </summary>
    public class ProviderSearchResultViewModel : BaseViewModel
    {
        public bool ImBeautiful { get; set; }
        public ContentPage Page { get; private set; }
        public ProviderData[] ProvidersData { get; private set; }
        public string NoData { get; private set; }
        public bool ProviderLabelVisible { get; private set; }
        public List<View> ButtonsProvider { get; private set; }

        public ProviderSearchResultViewModel(ContentPage Page, ProviderData[] providerData, List<string> agreements)
        {
            this.Page = Page;
            ImBeautiful = Session.ImBeautiful;
            NoData = _._("no_datos");
            // With agreements ["A"], a provider whose accords have TypeA "A" and "B" is kept,
            // while one with only "B" or with no accords is dropped. Matching is exact on TypeA,
            // and a null agreements list throws.
            ProvidersData = providerData.Where(p => agreements.Count == 0 || p.AccordsSearch().Any(a => agreements.Contains(a.TypeA))).ToArray();
            // True only when filtering kept no provider.
            ProviderLabelVisible = ProvidersData.Length == 0;

            // One entry per kept provider, built here in the filtered order, with the first entry
            // opened.
            Accordion accordion = new Accordion()
            {
                FirstExpaned = true,
                DataSource = ProvidersData.Select(GetProviderData).ToList()
            };
            accordion.DataBind();

            ButtonsProvider = new List<View>
            {
                new StackLayout
                {
                    Children =
                    {
                        new Label
                        {
                            Text = _._("provider_information"),
                            HorizontalTextAlignment = TextAlignment.Center,
                            Font = Font.SystemFontOfSize(14, FontAttributes.Bold)
                        },
                        accordion
                    }
                }
            };
        }

        /// <summary>
        /// The accordion entry of one provider: the mail button, then a label/value row per detail.
        /// </summary>
        private AccordionSource GetProviderData(ProviderData provider)
        {
            // Each entry's content is the mail button row first, then nine detail rows in a fixed
            // order.
            var content = new StackLayout { Spacing = 0, VerticalOptions = LayoutOptions.FillAndExpand };
            content.Children.Add(new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(8, 2, 8, 2),
                Children =
                {
                    new Button
                    {
                        // The command captures this provider, so each entry's button mails its own
                        // provider.
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Command = new Command(async () => await EmailsProvider(provider)),
                        Style = Resource("PrimaryButton") as Style,
                        Image = "email.png"
                    }
                }
            });
            content.Children.Add(Row("provider_name", ProviderName(provider)));
            // Type and Adresse may be null, and ?. then gives null, which Row shows as empty text.
            // A non-string value also becomes null through as.
            content.Children.Add(Row("provider_type", provider.Type?["libelle"] as string));
            // Specialty names are joined with ", ", and a provider with none gets an empty string.
            content.Children.Add(Row("specialties", string.Join(", ", provider.SpecialitesSearch().Select(s => s.Libelle))));
            content.Children.Add(Row("telephones", Telephones(provider)));
            content.Children.Add(Row("AddressCh", provider.Adresse?["ligne"] as string));
            content.Children.Add(Row("CityCh", provider.Adresse?["ville"] as string));
            content.Children.Add(Row("CountryCh", provider.Adresse?["pays"] as string));
            // Shows the TypeA texts, the same values the constructor filters on.
            content.Children.Add(Row("agreements", string.Join(", ", provider.AccordsSearch().Select(a => a.TypeA))));
            content.Children.Add(Row("website", provider.Website));

            // The header shows the same joined name as the first row, in white on dark blue.
            return new AccordionSource()
            {
                HeaderText = ProviderName(provider),
                HeaderTextColor = Color.White,
                HeaderBackGroundColor = Color.FromHex("#032550"),
                ContentItems = content
            };
        }

        /// <summary>
        /// Title, first name and last name, those that are given.
        /// </summary>
        public static string ProviderName(ProviderData provider) =>
            string.Join(" ", new[] { provider.titre, provider.Prenom, provider.Nom }.Where(part => !string.IsNullOrEmpty(part)));

        /// <summary>
        /// One line per contact, such as "Office: +593 22501234".
        /// </summary>
        public static string Telephones(ProviderData provider) =>
            string.Join("\n", provider.ContactsSearch().Select(c => c.TypeC + ": +" + c.Indicatif + " " + c.Telephone));

        /// <summary>
        /// Two fixed-width grids sit side by side: 120 for the caption with a colon appended and
        /// 210 for the value. A null value is shown as empty text.
        /// </summary>
        private View Row(string titleKey, string value)
        {
            return new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(8, 2, 8, 2),
                Children =
                {
                    new Grid()
                    {
                        ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(120, GridUnitType.Absolute) } },
                        Children = { new Label { Text = _._(titleKey) + ":", Style = (Style)Resource("PolicyViewTitle") } }
                    },
                    new Grid()
                    {
                        ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(210, GridUnitType.Absolute) } },
                        Children = { new Label { Text = value ?? "", Style = (Style)Resource("ViewText") } }
                    }
                }
            };
        }

        private async Task EmailsProvider(ProviderData providerData)
        {
            // Pushes the mail popup animated, and the task completes once the push does.
            await PageService.PushPopupAsync(new SendProviderMailView(providerData), true);
        }
    }
}
