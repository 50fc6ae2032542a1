/*
 * Builds the view model for a page that lists network providers from a search. The constructor
 * turns the provider array into an accordion with one section per distinct provider Id and places
 * it under a title label in ButtonsProvider. Each section holds map, download and email buttons
 * and labelled rows of provider details, and each button's command captures that provider's own
 * values. The two PDF paths share one flow: ask for confirmation, mark the page busy and hide its
 * back button, post name/value fields with the session's jwt to an endpoint under url_api, pass
 * the returned stream to the IShareable share intent, then restore the page. ProviderLabelVisible
 * ends true exactly when the constructor's array is empty.
 */
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using static ObteRio.Accordion;
namespace ObteRio
{
    /// <summary>
    /// Every property except ImBeautiful has a private setter, so after construction only this
    /// class changes them; all of them are filled in the constructor.
    /// </summary>
    class NetworkProviderSearchResultViewModel : BaseViewModel
    {
        /// <summary>
        /// Copied once from Session in the constructor. Being a bool copy, it does not follow later
        /// changes to Session.ImBeautiful.
        /// </summary>
        public bool ImBeautiful { get; set; }
        /// <summary>
        /// The page whose IsBusy flag and back button both download methods switch off and on
        /// around their request.
        /// </summary>
        public ContentPage Page { get; private set; }
        /// <summary>
        /// The same array reference the constructor receives. It may hold several entries with one
        /// Id: the accordion shows such an Id once, but the export of all providers sends every
        /// entry.
        /// </summary>
        public ProviderNetworkData[] ProvidersNetworkData { get; private set; }
        /// <summary>
        /// Set once in the constructor to the text _._ returns for the key no_datos.
        /// </summary>
        public string NoData { get; private set; }
        /// <summary>
        /// Starts false in the constructor, is then set by GetProvidersNetworkData from the array
        /// length, and the constructor's final check can only turn it to true.
        /// </summary>
        public bool ProviderLabelVisible { get; private set; }
        /// <summary>
        /// After construction this list holds a single view: a stack layout with the title label
        /// above the accordion.
        /// </summary>
        public List<View> ButtonsProvider { get; private set; }
        /// <summary>
        /// The constructor starts this at an empty string, and GetProvidersNetworkData then
        /// rewrites it once per kept provider while that provider's section is built.
        /// </summary>
        public String Address { get; private set; }
        /// <summary>
        /// Set per provider to its city, or to an empty string when the city is null or empty, so
        /// the city label never gets null.
        /// </summary>
        public String City { get; private set; }
        /// <summary>
        /// Set per provider in the same way as City, with an empty string standing in for a null or
        /// empty country.
        /// </summary>
        public String Country { get; private set; }

        /// <summary>
        /// Its Current value is read inside each command lambda when the command runs, not when the
        /// command is built. A language change before a tap therefore changes the lang field that
        /// is sent.
        /// </summary>
        public ILanguageService Lang { get; private set; }
        /// <summary>
        /// Runs DownloadProvidersFile with the constructor's array, which is the full list and not
        /// the deduplicated sections.
        /// </summary>
        public ICommand ProviderAllCommand { get; private set; }

        /// <summary>
        /// Builds everything in one pass, and the order matters. ProviderLabelVisible is set to
        /// false, then recomputed inside GetProvidersNetworkData, then possibly set to true by the
        /// final check. A null array throws at the Length check in GetProvidersNetworkData, before
        /// any view is added to ButtonsProvider.
        /// </summary>
        public NetworkProviderSearchResultViewModel(ContentPage Page, ProviderNetworkData[] networkProviderData)
        {
            this.Page = Page;
            ImBeautiful = this.Session.ImBeautiful;
            Lang = ObteRio.LanguageService.Instance;
            ProvidersNetworkData = networkProviderData;
            NoData = _._("no_datos");
            Address = "";
            ProviderLabelVisible = false;
            ButtonsProvider = new List<View>();

            // The async lambda is turned into an Action, so Execute returns at the first await.
            // Request errors are handled inside DownloadProvidersFile, not by the command.
            ProviderAllCommand = new Command(async () =>
            {
                await DownloadProvidersFile(networkProviderData, Lang.Current);
            });

            // Building the data source has side effects: besides returning the sections,
            // GetProvidersNetworkData overwrites Address, City, Country and ProviderLabelVisible.
            Accordion accordion = new Accordion()
            {
                FirstExpaned = true,
                DataSource = GetProvidersNetworkData(ProvidersNetworkData)
            };

            // The object initializer has already assigned DataSource by the time DataBind runs.
            accordion.DataBind();
            // The children are added in order, so the bold 14-point title label sits above the
            // accordion.
            StackLayout stacklayout = new StackLayout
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
            };

            // This is the only entry ever added to ButtonsProvider.
            ButtonsProvider.Add(stacklayout);

            // The first provider of any Id is always kept, so the section list is non-empty
            // whenever the array is. This check therefore agrees with the empty-array test in
            // GetProvidersNetworkData. For example, three entries that share one Id give a count
            // of 1 and leave the flag false.
            if (accordion.DataSource.Count == 0)
            {
                ProviderLabelVisible = true;
            }
        }

        /// <summary>
        /// Gets the PDF for one provider. If the dialog's answer is false, nothing else happens.
        /// Otherwise the page is marked busy and its back button hidden, id and lang are sent to
        /// downloadProviderById under url_api with the session jwt, and the returned stream goes to
        /// the share intent as InfoProviderNetwork.pdf with the PDF MIME type.
        /// </summary>
        private async Task DownloadFile(string identifiant, string lang)
        {
            var answer = await PageService.DisplayAlert(_._("slow_operation_title"), _._("slow_operation_message"), _._("accept"), _._("cancel"));
            if (answer)
            {
                Page.IsBusy = true;
                NavigationPage.SetHasBackButton(Page, false);
                // These pairs are built before the try block and are sent in the order id, then
                // lang.
                List<KeyValuePair<string, string>> content = new List<KeyValuePair<string, string>>();
                content.Add(new KeyValuePair<string, string>("id", identifiant));
                content.Add(new KeyValuePair<string, string>("lang", lang));

                try
                {
                    // If the url_api entry is not a string, the as cast yields null, and
                    // concatenating null with the path gives just the path.
                    var url = Session.Content["url_api"] as string;
                    Stream result = await WebService.DocumentForProvider(url + "/downloadProviderById", Session.Content["jwt"] as string, content);
                    // DependencyService.Get resolves whichever IShareable implementation the
                    // running platform has registered. The stream is handed over as is.
                    DependencyService.Get<IShareable>().OpenShareIntent(result, "InfoProviderNetwork.pdf", "application/pdf");
                }
                catch (Exception e)
                {
                    // The exception's Message is passed through _._ and shown with a single accept
                    // button. The exception is not rethrown, so the restore steps below still run.
                    await PageService.DisplayAlert(_._("error_ocurred"), _._(e.Message), _._("accept"), null);

                }

                // Reached after both success and a caught error, so the busy state and the back
                // button are restored in both cases.
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
            }
        }

        /// <summary>
        /// Follows the same confirm, busy and share flow as DownloadFile, but for all providers. It
        /// sends lang and the whole array as JSON under data to exportProvidersNetwork, then shares
        /// InfoAllProvidersNetwork.pdf. The parameter hides the property of the same name, but the
        /// command passes the same array reference.
        /// </summary>
        private async Task DownloadProvidersFile(ProviderNetworkData[] ProvidersNetworkData, string lang)
        {
            var answer = await PageService.DisplayAlert(_._("slow_operation_title"), _._("slow_operation_message"), _._("accept"), _._("cancel"));

            if (answer)
            {
                Page.IsBusy = true;
                NavigationPage.SetHasBackButton(Page, false);
                List<KeyValuePair<string, string>> content = new List<KeyValuePair<string, string>>();
                content.Add(new KeyValuePair<string, string>("lang", lang));
                // Newtonsoft.Json writes every entry in the array, repeated Ids included. This
                // runs before the try block, so an exception here is not handled by the catch
                // below.
                content.Add(new KeyValuePair<string, string>("data", Newtonsoft.Json.JsonConvert.SerializeObject(ProvidersNetworkData)));

                try
                {
                    var url = Session.Content["url_api"] as string;
                    Stream result = await WebService.DocumentForProvider(url + "/exportProvidersNetwork", Session.Content["jwt"] as string, content);
                    DependencyService.Get<IShareable>().OpenShareIntent(result, "InfoAllProvidersNetwork.pdf", "application/pdf");
                }
                catch (Exception e)
                {
                    await PageService.DisplayAlert(_._("error_ocurred"), _._(e.Message), _._("accept"), null);

                }
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
            }
        }

        /// <summary>
        /// Turns the array into accordion sections in array order, keeping only the first entry for
        /// each Id. For Ids A, B, A it returns two sections, A then B. The ids list is searched
        /// linearly, so each check grows with the number of sections kept. It also overwrites
        /// Address, City, Country and ProviderLabelVisible.
        /// </summary>
        public List<AccordionSource> GetProvidersNetworkData(ProviderNetworkData[] providersData)
        {
            List<string> ids = new List<string>();
            List<AccordionSource> accordionSources = new List<AccordionSource>();
            // Decided from the raw array length, before any deduplication.
            if(providersData.Length == 0)
            {
                ProviderLabelVisible = true;
            }
            else
            {
                ProviderLabelVisible = false;
            }
            foreach (var provider in providersData)
            {
                // List.Contains also matches a null Id, so a second provider whose Id is null is
                // skipped like any other repeat.
                if (!ids.Contains(provider.Id))
                {
                    List<SimpleObjectNetwork> simpleObjectList = new List<SimpleObjectNetwork>();
                    String city = provider.City;
                    String country = provider.Country;
                    // Address is reset for each provider, so further down it holds only this
                    // provider's line. For example, "Main St 5" becomes "Main St 5\n". Address,
                    // City and Country are shared properties. Each label takes a copy of the
                    // string when it is built, and after the loop these properties hold the last
                    // provider's values.
                    Address = "";
                    // These locals are declared inside the loop body, so each map button's closure
                    // captures its own coordinate pair.
                    String Latitude = "";
                    String Longitude = "";
                    bool visible = false;

                    // A null or empty coordinate becomes the string "0", which the check below
                    // treats as missing.
                    if (provider.Latitud != null && provider.Latitud != "")
                    {
                        Latitude = provider.Latitud;
                    }
                    else
                    {
                        Latitude = "0";
                    }

                    if (provider.Longitud != null && provider.Longitud != "")
                    {
                        Longitude = provider.Longitud; 

                    }
                    else
                    {
                        Longitude = "0";
                    }

                    // Both strings must differ from "0". With latitude "40.1" and no longitude,
                    // Longitude becomes "0" and the button stays hidden. A coordinate that arrives
                    // as the text "0" is treated as missing, while "0.0" passes, because this is a
                    // plain string comparison.
                    if (Latitude != "0" && Longitude != "0")
                    {
                        visible = true;
                    }

                    // Null and empty both become an empty string for the city label.
                    if (city == null || city == "")
                    {
                        City = "";
                    }
                    else
                    {
                        City = city;
                    }

                    if (country == null || country == "")
                    {
                        Country = "";
                    }
                    else
                    {
                        Country = country;
                    }

                    // With no address, the label gets the empty string set at the top of this
                    // iteration.
                    if (provider.Address == null || provider.Address == "")
                    {
                        Address = Address ?? "";
                    }
                    else
                    {
                        Address = Address + provider.Address + "\n";
                    }

                    // The Id is recorded only for kept providers, so any later entry with the same
                    // Id fails the check above.
                    ids.Add(provider.Id);

                    // The section content is one row of three buttons followed by eight label
                    // rows. Each row pairs a title in a 120-unit column with a value in a 210-unit
                    // column.
                    StackLayout staylayout = new StackLayout()

                    {
                        Spacing = 0,
                        Padding = new Thickness(0, 0, 0, 0),
                        VerticalOptions = LayoutOptions.FillAndExpand,

                        Children = {
                            new StackLayout(){
                                // This is the button row. The three buttons share the
                                // PrimaryButton style and expand to split the width.
                                Orientation = StackOrientation.Horizontal,
                                Padding = new Thickness(8, 2, 8, 2),
                                Children = {
                                    new Button(){
                                        // Only the map button has an IsVisible setting, taken from
                                        // the coordinate check. The download and email buttons are
                                        // always shown.
                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                        IsVisible = visible,
                                        Command = new Command(async()=>
                                        {
                                            // MapsProvider parses these strings. Because of the
                                            // marker check above, the button is visible only
                                            // when neither string is the "0" marker.
                                            await MapsProvider(Latitude,Longitude);
                                        }),
                                        Style = Resource("PrimaryButton") as Style,
                                        Image = "map.png"
                                    },
                                    new Button(){
                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                        Command = new Command(async()=>
                                            {
                                                // Each iteration of a foreach gets a fresh provider
                                                // variable, so each download button captures its own
                                                // provider's Id. Lang.Current is read at tap time.
                                                await DownloadFile(provider.Id, Lang.Current);
                                            }),
                                        Style = Resource("PrimaryButton") as Style,
                                        Image = "download.png"
                                    },
                                    new Button(){
                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                        Command = new Command(async()=>
                                            {
                                                // The whole provider object is passed to the mail
                                                // popup, not just its Id.
                                                await EmailsProvider(provider);
                                            }),
                                        Style = Resource("PrimaryButton") as Style,
                                        Image = "email.png"
                                    },
                                }
                            },
                            new StackLayout(){
                                Orientation = StackOrientation.Horizontal,
                                Padding = new Thickness(8, 2, 8, 2),
                                Children = {
                                    new Grid()
                                    {
                                        // Title and value grids use zero spacing and padding, so
                                        // the row's own 8,2,8,2 padding sets all the gaps.
                                        ColumnSpacing = 0,
                                        RowSpacing = 0,
                                        Padding = new Thickness(0, 0, 0, 0),
                                        ColumnDefinitions ={ new ColumnDefinition { Width = new GridLength(120, GridUnitType.Absolute) }},
                                        Children = {
                                             new Label
                                                {
                                                // Title labels add a colon to the text _._ returns.
                                                // The (Style) cast throws InvalidCastException if
                                                // the resource is some other type, while the
                                                // buttons' as cast yields null in that case.
                                                Text = _._("provider_name") + ":",
                                                Style = (Style)Resource("PolicyViewTitle")
                                                }
                                         }
                                    },
                                    new Grid()
                                    {
                                        ColumnSpacing = 0,
                                        RowSpacing = 0,
                                        Padding = new Thickness(0, 0, 0, 0),
                                        ColumnDefinitions ={ new ColumnDefinition { Width = new GridLength(210, GridUnitType.Absolute) }},
                                        Children = {
                                            new Label
                                            {
                                                // Name, type, specialty, website and phone are shown
                                                // as given. Unlike city and country, they are not
                                                // normalized to an empty string first.
                                                Text = provider.ProviderName,
                                                Style = (Style)Resource("ViewText")
                                            }
                                        }
                                    }
                                }
                            },
                            new StackLayout(){
                                Orientation = StackOrientation.Horizontal,
                                Padding = new Thickness(8, 2, 8, 2),
                                Children = {
                                    new Grid()
                                    {
                                        ColumnSpacing = 0,
                                        RowSpacing = 0,
                                        Padding = new Thickness(0, 0, 0, 0),
                                        ColumnDefinitions ={ new ColumnDefinition { Width = new GridLength(120, GridUnitType.Absolute) }},
                                        Children = {
                                             new Label
                                                {
                                                Text = _._("provider_type") + ":",
                                                Style = (Style)Resource("PolicyViewTitle")
                                                }
                                         }
                                    },
                                    new Grid()
                                    {
                                        ColumnSpacing = 0,
                                        RowSpacing = 0,
                                        Padding = new Thickness(0, 0, 0, 0),
                                        ColumnDefinitions ={ new ColumnDefinition { Width = new GridLength(210, GridUnitType.Absolute) }},
                                        Children = {
                                            new Label
                                            {
                                                Text = provider.ProviderType,
                                                Style = (Style)Resource("ViewText")
                                            }
                                        }
                                    }
                                }
                            },
                            new StackLayout(){
                                Orientation = StackOrientation.Horizontal,
                                Padding = new Thickness(8, 2, 8, 2),
                                Children = {
                                    new Grid()
                                    {
                                        ColumnSpacing = 0,
                                        RowSpacing = 0,
                                        Padding = new Thickness(0, 0, 0, 0),
                                        ColumnDefinitions ={ new ColumnDefinition { Width = new GridLength(120, GridUnitType.Absolute) }},
                                        Children = {
                                             new Label
                                                {
                                                Text = _._("specialties") + ":",
                                                Style = (Style)Resource("PolicyViewTitle")
                                                }
                                         }
                                    },
                                    new Grid()
                                    {
                                        ColumnSpacing = 0,
                                        RowSpacing = 0,
                                        Padding = new Thickness(0, 0, 0, 0),
                                        ColumnDefinitions ={ new ColumnDefinition { Width = new GridLength(210, GridUnitType.Absolute) }},
                                        Children = {
                                            new Label
                                            {
                                                Text = provider.Speciality,
                                                Style = (Style)Resource("ViewText")
                                            }
                                        }
                                    }
                                }
                            },
                            new StackLayout(){
                                Orientation = StackOrientation.Horizontal,
                                Padding = new Thickness(8, 2, 8, 2),
                                Children = {
                                    new Grid(){
                                        ColumnSpacing = 0,
                                        RowSpacing = 0,
                                        Padding = new Thickness(0, 0, 0, 0),
                                        ColumnDefinitions ={ new ColumnDefinition { Width = new GridLength(120, GridUnitType.Absolute) }},
                                        Children = {
                                             new Label
                                            {
                                                Text = _._("website") + ":",
                                                Style = (Style)Resource("PolicyViewTitle")
                                            }
                                         }
                                    },
                                    new Grid(){
                                        ColumnSpacing = 0,
                                        RowSpacing = 0,
                                        Padding = new Thickness(0, 0, 0, 0),
                                        ColumnDefinitions ={ new ColumnDefinition { Width = new GridLength(210, GridUnitType.Absolute) }},

                                        Children = {
                                            new Label
                                            {
                                                Text = provider.Website,
                                                Style = (Style)Resource("ViewText")
                                             }
                                        }
                                    }
                                }
                            },
                            new StackLayout(){
                                Orientation = StackOrientation.Horizontal,
                                Padding = new Thickness(8, 2, 8, 2),
                                Children = {
                                    new Grid(){
                                        ColumnSpacing = 0,
                                        RowSpacing = 0,
                                        Padding = new Thickness(0, 0, 0, 0),
                                        ColumnDefinitions ={ new ColumnDefinition { Width = new GridLength(120, GridUnitType.Absolute) }},
                                        Children = {
                                             new Label
                                            {
                                                Text = _._("telephones") + ":",
                                                Style = (Style)Resource("PolicyViewTitle")
                                            }
                                         }
                                    },
                                    new Grid(){
                                        ColumnSpacing = 0,
                                        RowSpacing = 0,
                                        Padding = new Thickness(0, 0, 0, 0),
                                        ColumnDefinitions ={ new ColumnDefinition { Width = new GridLength(210, GridUnitType.Absolute) }},
                                        Children = {
                                            new Label
                                            {
                                                Text = provider.PhoneNumber,
                                                Style = (Style)Resource("ViewText")
                                             }
                                        }
                                    }
                                }
                            },
                            new StackLayout(){
                                Orientation = StackOrientation.Horizontal,
                                Padding = new Thickness(8, 2, 8, 2),
                                Children = {
                                    new Grid(){
                                        ColumnSpacing = 0,
                                        RowSpacing = 0,
                                        Padding = new Thickness(0, 0, 0, 0),
                                        ColumnDefinitions ={ new ColumnDefinition { Width = new GridLength(120, GridUnitType.Absolute) }},
                                        Children = {
                                             new Label
                                            {
                                                Text = _._("AddressCh") + ":",
                                                Style = (Style)Resource("PolicyViewTitle")
                                            }
                                         }
                                    },
                                    new Grid(){
                                        ColumnSpacing = 0,
                                        RowSpacing = 0,
                                        Padding = new Thickness(0, 0, 0, 0),
                                        ColumnDefinitions ={ new ColumnDefinition { Width = new GridLength(210, GridUnitType.Absolute) }},
                                        Children = {
                                            new Label
                                            {
                                                Text = Address,
                                                Style = (Style)Resource("ViewText")
                                             }
                                        }
                                    }
                                }
                            },
                            new StackLayout(){
                                Orientation = StackOrientation.Horizontal,
                                Padding = new Thickness(8, 2, 8, 2),
                                Children = {
                                    new Grid(){
                                        ColumnSpacing = 0,
                                        RowSpacing = 0,
                                        Padding = new Thickness(0, 0, 0, 0),
                                        ColumnDefinitions ={ new ColumnDefinition { Width = new GridLength(120, GridUnitType.Absolute) }},
                                        Children = {
                                             new Label
                                            {
                                                Text = _._("CityCh") + ":",
                                                Style = (Style)Resource("PolicyViewTitle")
                                            }
                                         }
                                    },
                                    new Grid(){
                                        ColumnSpacing = 0,
                                        RowSpacing = 0,
                                        Padding = new Thickness(0, 0, 0, 0),
                                        ColumnDefinitions ={ new ColumnDefinition { Width = new GridLength(210, GridUnitType.Absolute) }},
                                        Children = {
                                            new Label
                                            {
                                                Text = City,
                                                Style = (Style)Resource("ViewText")
                                             }
                                        }
                                    }
                                }
                            },
                            new StackLayout(){
                                Orientation = StackOrientation.Horizontal,
                                Padding = new Thickness(8, 2, 8, 2),
                                Children = {
                                    new Grid(){
                                        ColumnSpacing = 0,
                                        RowSpacing = 0,
                                        Padding = new Thickness(0, 0, 0, 0),
                                        ColumnDefinitions ={ new ColumnDefinition { Width = new GridLength(120, GridUnitType.Absolute) }},
                                        Children = {
                                             new Label
                                            {
                                                Text = _._("CountryCh") + ":",
                                                Style = (Style)Resource("PolicyViewTitle")
                                            }
                                         }
                                    },
                                    new Grid(){
                                        ColumnSpacing = 0,
                                        RowSpacing = 0,
                                        Padding = new Thickness(0, 0, 0, 0),
                                        ColumnDefinitions ={ new ColumnDefinition { Width = new GridLength(210, GridUnitType.Absolute) }},
                                        Children = {
                                            new Label
                                            {
                                                Text = Country,
                                                Style = (Style)Resource("ViewText")
                                             }
                                        }
                                    }
                                }
                            }
                        }
                    };

                    ListView list = new ListView
                    {
                        ItemsSource = simpleObjectList,
                        ItemTemplate = new DataTemplate(typeof(ListDataViewCellNetwork))
                    };

                    // The header text is the provider name. Two different Ids with the same name
                    // therefore get headers that look the same, though their buttons act on
                    // different providers.
                    AccordionSource source = new AccordionSource()
                    {
                        HeaderText = provider.ProviderName,
                        HeaderTextColor = Color.White,
                        HeaderBackGroundColor = Color.FromHex("#032550"),
                        ContentItems = staylayout
                    };

                    // Sections are appended in the order in which their Id first appears in the
                    // array.
                    accordionSources.Add(source);
                }


            }

            // An empty array returns an empty list, and the constructor's Count check relies on
            // this.
            return accordionSources;
        }

        /// <summary>
        /// Opens a Google Maps query for the coordinates. For example, "40.4168" and "-3.7038" give
        /// q=40.4168,-3.7038 whatever the device's culture, and a string that cannot be parsed
        /// throws before any URI is opened.
        /// </summary>
        private async Task MapsProvider(String latitude, String longitude)
        {
            // Parsing and formatting both use the invariant culture, so a device culture with
            // comma decimals still gives a dot in the query. The method has no await and runs
            // synchronously. A parse error is stored in the returned task and rethrown at the
            // await in the map button's command.
            Device.OpenUri(new Uri("https://maps.google.com/maps?q=" + double.Parse(latitude, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture) + "," + double.Parse(longitude, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Shows SendProviderNetworkMailView for this provider through PageService.PushPopupAsync,
        /// and completes when that call's task completes.
        /// </summary>
        private async Task EmailsProvider(ProviderNetworkData providerData)
        {
            // Each tap creates a new popup view, so one popup's state is not carried into the
            // next.
            await PageService.PushPopupAsync(new SendProviderNetworkMailView(providerData), true);
        }

        /// <summary>
        /// An empty subclass of BillingViewModel.SimpleObject, used as the item type of the
        /// per-section list built in GetProvidersNetworkData.
        /// </summary>
        public class SimpleObjectNetwork : BillingViewModel.SimpleObject
        {
        }

        /// <summary>
        /// An empty subclass of BillingViewModel.ListDataViewCell, given as the cell type to that
        /// list's DataTemplate.
        /// </summary>
        public class ListDataViewCellNetwork : BillingViewModel.ListDataViewCell
        {
        }
    }
}
