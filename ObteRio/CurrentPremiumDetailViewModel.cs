/*
 * Builds a three-column premium balance table for the current policy, along with the JSON-shaped
 * types it reads. The constructor takes the policy from the base class's Session content under
 * "policy" and the premium detail it is given. It picks a currency prefix by company code and
 * copies the detail's date texts. It then calls DetailsBalancePremiumLayout, which builds a Grid
 * with a header row, one row per balance entry in alternating colors, an extra tax row for company
 * "911", and a total row. The grid is wrapped and stored in DetailsBalancePremiumStacks for
 * binding.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace ObteRio
{
    /// <summary>
    /// ViewModel for the current premium detail.
    /// </summary>
    public class CurrentPremiumDetailViewModel : BaseViewModel
    {
        /// <summary>
        /// Copied once from the session in the constructor; later changes to the session value are
        /// not picked up.
        /// </summary>
        public bool ImBeautiful { get; set; }

        public string dato_payment_frequency { get; private set; }
        public string dato_effective_date { get; private set; }
        public string dato_annual_renewal { get; private set; }

        /// <summary>
        /// Currency prefix with a trailing space. It is set before the layout is built and
        /// prepended to every amount label, so "C$ " plus "150.00" shows "C$ 150.00".
        /// </summary>
        public string moneda { get; private set; }

        /// <summary>
        /// Holds at most one view, the wrapped grid. It stays empty when the premium detail has no
        /// balance entries.
        /// </summary>
        public List<View> DetailsBalancePremiumStacks { get; private set; }
        /// <summary>
        /// Filled in the same order as the grid's data rows. Entry 0 supplies the tax and total
        /// shown at the bottom of the table.
        /// </summary>
        public List<DetailBalancePremium> DetailsBalancePremiumList { get; private set; }

        public PolicyDetailPremium _PolicyDetailPremium { get; private set; }
        public Policy Policy { get; private set; }

        /// <summary>
        /// The order of steps matters: Policy and moneda must be set before
        /// DetailsBalancePremiumLayout runs, because the layout reads both. If the session value is
        /// null, reading Compania throws a NullReferenceException.
        /// </summary>
        public CurrentPremiumDetailViewModel(ContentPage Page, PolicyDetailPremium policyDetailPremium)
        {
            ImBeautiful = this.Session.ImBeautiful;

            _PolicyDetailPremium = policyDetailPremium;
            this.Policy = ((Policy)this.Session.Content["policy"]);

            // Company code "124" gets the "C$ " prefix. Any other code, including null, gets "$ ".
            if (this.Policy.Compania == "124")
            {
                moneda = "C$ ";
            }
            else
            {
                moneda = "$ ";
            }

            dato_payment_frequency = policyDetailPremium.FrecuenciaPago;
            dato_effective_date = policyDetailPremium.EffectiveDate;
            dato_annual_renewal = policyDetailPremium.RenewalDate;

            // Rebuilds both lists from scratch, so this is the only place the table is produced.
            DetailsBalancePremiumLayout();
        }

        /// <summary>
        /// Lays the table out row by row. Row 0 is the header, rows 1..n hold the entries, and
        /// optional tax and total rows follow. The local index tracks the last data row used, so
        /// later rows are placed relative to it.
        /// </summary>
        void DetailsBalancePremiumLayout()
        {
            // Starts at 0 because the header sits in row 0. Each entry increments it before
            // placing its cells, so the first entry lands in row 1.
            int index = 0;
            Color BgColor = Color.White;

            DetailsBalancePremiumList = new List<DetailBalancePremium>();
            DetailsBalancePremiumStacks = new List<View>();

            // With no entries, no grid is built and both lists stay empty. This check also keeps
            // the later DetailsBalancePremiumList[0] reads from running on an empty list. A null
            // array would throw here.
            if (_PolicyDetailPremium.DetailsBalancesOfPremium.Length > 0)
            {
                Grid grd = new Grid
                {
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(0, 5)
                };

                // Three equal star widths (5 each), so each column takes one third of the grid's
                // width.
                grd.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
                grd.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
                grd.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });

                // The three header cells differ only in their label key. They share the dark
                // background and the DashboardTitleLabelStyle resource.
                var stackComponent_title_header = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(4, 2, 4, 2),
                    BackgroundColor = Color.FromHex("#032550"),
                    Children = {
                        new Label {
                            Text = _._("component"),
                            Style = (Style)Resource("DashboardTitleLabelStyle"),
                            HorizontalOptions = LayoutOptions.CenterAndExpand
                        }
                    }
                };

                var stackDescription_title_header = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(4, 2, 4, 2),
                    BackgroundColor = Color.FromHex("#032550"),
                    Children = {
                        new Label {
                            Text = _._("description"),
                            Style = (Style)Resource("DashboardTitleLabelStyle"),
                            HorizontalOptions = LayoutOptions.CenterAndExpand
                        }
                    }
                };

                var stackPremium_title_header = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(4, 2, 4, 2),
                    BackgroundColor = Color.FromHex("#032550"),
                    Children = {
                        new Label {
                            Text = _._("dashboard_my_premium_title"),
                            Style = (Style)Resource("DashboardTitleLabelStyle"),
                            HorizontalOptions = LayoutOptions.CenterAndExpand
                        }
                    }
                };

                // Grid.Children.Add takes the view, then the column, then the row, so the headers
                // fill columns 0–2 of row 0.
                grd.Children.Add(stackComponent_title_header, 0, 0);
                grd.Children.Add(stackDescription_title_header, 1, 0);
                grd.Children.Add(stackPremium_title_header, 2, 0);


                // Each element is a raw key/value map from the JSON. The "as String" casts yield
                // null for any value that is not a string, and a null then shows as an empty
                // label.
                foreach (RalsavoDictionary<string, object> detailBalancePremium in _PolicyDetailPremium.DetailsBalancesOfPremium)
                {
                    DetailBalancePremium _DetailBalancePremium = new DetailBalancePremium
                    {
                        Component = detailBalancePremium["component"] as String,
                        Member = detailBalancePremium["member"] as String,
                        AmountBalance = detailBalancePremium["amount_balance"] as String,
                        Total = detailBalancePremium["total"] as String,
                        Taxes = detailBalancePremium["taxes"] as String,
                        DebitLevel = detailBalancePremium["debit_level"] as String
                    };

                    // Added before its cells are built, so list position i matches grid row i + 1.
                    DetailsBalancePremiumList.Add(_DetailBalancePremium);

                    // Incremented before the color is chosen. Entry 1 (odd) gets #EEECED, entry 2
                    // (even) gets #fafafa, and so on alternately.
                    index++;
                

                    if (index % 2 == 0)
                    {
                        BgColor = Color.FromHex("#fafafa");
                    }
                    else
                    {
                        BgColor = Color.FromHex("#EEECED");
                    }

                    // The component cell uses the PolicyViewTitle style and centered text. The
                    // member and amount cells use ViewText. All three share the row's color.
                    var stackComponent = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Padding = new Thickness(4, 2, 4, 2),
                        BackgroundColor = BgColor,
                        Children = {
                            new Label {
                                Text = _DetailBalancePremium.Component,
                                Style = (Style)Resource("PolicyViewTitle"),
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                HorizontalTextAlignment = TextAlignment.Center
                            }
                        }
                    };

                    var stackMember = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Padding = new Thickness(4, 2, 4, 2),
                        BackgroundColor = BgColor,
                        Children = {
                            new Label {
                                Text = _DetailBalancePremium.Member,
                                Style = (Style)Resource("ViewText"),
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                HorizontalTextAlignment = TextAlignment.Center
                            }
                        }
                    };

                    var stackAmountBalance = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Padding = new Thickness(4, 2, 4, 2),
                        BackgroundColor = BgColor,
                        Children = {
                            new Label {
                                // A null AmountBalance yields just the prefix, for example "$ ".
                                Text = moneda +_DetailBalancePremium.AmountBalance,
                                Style = (Style)Resource("ViewText"),
                                HorizontalOptions = LayoutOptions.CenterAndExpand
                            }
                        }
                    };
                

                    // Uses the already-incremented index as the row, keeping the entries directly
                    // under the header.
                    grd.Children.Add(stackComponent, 0, index);
                    grd.Children.Add(stackMember, 1, index);
                    grd.Children.Add(stackAmountBalance, 2, index);
                }

                // The tax row appears only for company "911". It continues the alternation: with 3
                // entries, index becomes 4, so the row is #fafafa and sits in row 4.
                if ((Policy.Compania == "911"))
                {
                    index++;

                    if (index % 2 == 0)
                    {
                        BgColor = Color.FromHex("#fafafa");
                    }
                    else
                    {
                        BgColor = Color.FromHex("#EEECED");
                    }

                    var stackTaxText = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Padding = new Thickness(4, 2, 4, 2),
                        BackgroundColor = BgColor,
                        Children = {
                            new Label {
                                // The left cell shows a text looked up by key. The middle cell is
                                // blank because tax is not tied to a member.
                                Text = _._("campesino_insurance_tax"),
                                Style = (Style)Resource("PolicyViewTitle"),
                                HorizontalOptions = LayoutOptions.CenterAndExpand
                            }
                        }
                    };

                    var stackEmptyMember = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Padding = new Thickness(4, 2, 4, 2),
                        BackgroundColor = BgColor,
                        Children = {
                            new Label {
                                Text = "",
                                Style = (Style)Resource("ViewText"),
                                HorizontalOptions = LayoutOptions.CenterAndExpand
                            }
                        }
                    };

                    var stackTaxValue = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Padding = new Thickness(4, 2, 4, 2),
                        BackgroundColor = BgColor,
                        Children = {
                            new Label {
                                // The tax comes only from the first entry, whatever the others
                                // hold.
                                Text = moneda + DetailsBalancePremiumList[0].Taxes,
                                Style = (Style)Resource("ViewText"),
                                HorizontalOptions = LayoutOptions.CenterAndExpand
                            }
                        }
                    };
                

                    grd.Children.Add(stackTaxText, 0, index);
                    grd.Children.Add(stackEmptyMember, 1, index);
                    grd.Children.Add(stackTaxValue, 2, index);
                }

                // The total cells set no BackgroundColor, so this row does not take part in the
                // alternation.
                var stackTotalText = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(4, 2, 4, 2),
                    Children = {
                        new Label {
                            Text = _._("Total"),
                            Style = (Style)Resource("PolicyViewTitle"),
                            HorizontalOptions = LayoutOptions.CenterAndExpand
                        }
                    }
                };

                var stackNoMemberValue = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(4, 2, 4, 2),
                    Children = {
                        new Label {
                            Text = "",
                            Style = (Style)Resource("ViewText"),
                            HorizontalOptions = LayoutOptions.CenterAndExpand
                        }
                    }
                };

                var stackTotalValue = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(4, 2, 4, 2),
                    Children = {
                        new Label {
                            // The total also comes only from the first entry and is not summed
                            // across rows.
                            Text = moneda + DetailsBalancePremiumList[0].Total,
                            Style = (Style)Resource("ViewText"),
                            HorizontalOptions = LayoutOptions.CenterAndExpand
                        }
                    }
                };

                // The total goes one row below the last used index. With 3 entries that is row 4
                // without the tax row, or row 5 with it.
                grd.Children.Add(stackTotalText, 0, index + 1);
                grd.Children.Add(stackNoMemberValue, 1, index + 1);
                grd.Children.Add(stackTotalValue, 2, index + 1);


                // The grid is wrapped in a zero-spacing vertical stack that fills the available
                // height. The grid itself sits inside a horizontal stack.
                StackLayout stackLayout = new StackLayout
                {
                    Spacing = 0,
                    Padding = new Thickness(0, 0, 0, 0),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children = {
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children ={ grd, }
                        }
                    }
                };

                // The single wrapped table is the only element this list ever receives.
                DetailsBalancePremiumStacks.Add(stackLayout);
            }
        }
    }



    /// <summary>
    /// Policy detail premium.
    /// </summary>
    public class PolicyDetailPremium
    {
        /// <summary>
        /// The JsonProperty attributes map the snake_case JSON names. They also let Newtonsoft.Json
        /// set these private setters during deserialization.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "current_policy_id")]
        public int CurrentPolicyId
        {
            get;
            private set;
        }
        [Newtonsoft.Json.JsonProperty(PropertyName = "frecuencia_pago")]
        public string FrecuenciaPago { get; private set; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "effective_date")]
        public string EffectiveDate { get; private set; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "renewal_date")]
        public string RenewalDate { get; private set; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "end_date")]
        public string EndDate { get; private set; }

        /// <summary>
        /// Unlike the other properties, this one has a public setter. Each element is a raw map
        /// keyed by "component", "member", "amount_balance", "total", "taxes" and "debit_level".
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "detailsBalancesOfPremium")]
        public RalsavoDictionary<string, object>[] DetailsBalancesOfPremium
        {
            get;
            set;
        }

        /// <summary>
        /// Maps each raw entry to a DetailBalancePremium with the same keys and casts as the layout
        /// loop, but builds no views. It returns a new list on each call, empty for an empty array.
        /// A null array throws when the foreach begins.
        /// </summary>
        public List<DetailBalancePremium> BalancesPremium()
        {
            var balancesPremiumList = new List<DetailBalancePremium>();

            foreach (RalsavoDictionary<string, object> detailBalancePremium in DetailsBalancesOfPremium)
            {
                DetailBalancePremium _DetailBalancePremium = new DetailBalancePremium
                {
                    Component = detailBalancePremium["component"] as String,
                    Member = detailBalancePremium["member"] as String,
                    AmountBalance = detailBalancePremium["amount_balance"] as String,
                    Total = detailBalancePremium["total"] as String,
                    Taxes = detailBalancePremium["taxes"] as String,
                    DebitLevel = detailBalancePremium["debit_level"] as String
                };

                balancesPremiumList.Add(_DetailBalancePremium);
            }

            return balancesPremiumList;
        }
    }

    /// <summary>
    /// Detail balance of premium.
    /// </summary>
    public class DetailBalancePremium
    {
        /// <summary>
        /// Every field holds text as received, including the amounts, which are shown without any
        /// number formatting.
        /// </summary>
        public string Component { get; set; }
        public string Member { get; set; }
        public string AmountBalance { get; set; }
        public string Total { get; set; }
        public string Taxes { get; set; }
        public string DebitLevel { get; set; }
    }

    /// <summary>
    /// Policy amendament By Person.
    /// </summary>
    public class PolicyAmendamentByPerson
    {
        /// <summary>
        /// A JSON shape whose properties are all strings mapped from snake_case names. Private
        /// setters mean values come only from deserialization.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "policy_number")]
        public string PolicyNumber { get; private set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "client_name")]
        public string ClientName { get; private set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "segment_pointer")]
        public string SegmentPointer { get; private set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "fecha")]
        public string Fecha { get; private set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "unido")]
        public string Unido { get; private set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "fecha_formated")]
        public string FechaFormated { get; private set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "tipo")]
        public string Tipo { get; private set; }
    }
}
