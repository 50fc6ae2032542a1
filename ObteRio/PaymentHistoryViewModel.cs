/*
 * Backs a payment-history page for the policy stored in the session. The constructor fills a
 * period picker whose first entry is a blank placeholder. select_period fetches the chosen period
 * and PaymentHistoryLayout turns the result into a header row, one row per payment and a row of
 * numbered page buttons, exposed as view lists with change notifications. Each button calls
 * PageHistoryPayment, which restyles the buttons and fetches an offset page, rebuilding only the
 * rows. Buttons are created only by the select_period path, so PageHistoryPayment depends on that
 * call having run first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;
namespace ObteRio
{
    public class PaymentHistoryViewModel : BaseViewModel
    {
        /// <summary>
        /// Copied from Session once in the constructor; later changes in Session are not seen here.
        /// </summary>
        public bool ImBeautiful { get; set; }
        public string PaymentHistory {get;set;}
        public StandarObjectList PeriodSelected { get; set; }
        /// <summary>
        /// Picker source; index 0 is always the placeholder with an empty ObjectId, and the policy
        /// periods follow in array order.
        /// </summary>
        public List<StandarObjectList> Period { get; private set; } = new List<StandarObjectList>();
        public PolicyPeriod[] PoliciyPeriods { get; set; }
        /// <summary>
        /// Replaced by a new list on every PaymentHistoryLayout call: index 0 is the header and the
        /// payment rows follow in response order.
        /// </summary>
        public List<View> PaymentHistoryStacks { get; private set; }
        /// <summary>
        /// Reset to a new list on every layout call but only announced to bindings when page
        /// buttons are rebuilt, so bound views keep showing the buttons built on the first page
        /// load.
        /// </summary>
        public List<View> ButtonsStacks { get; private set; }
        /// <summary>
        /// Same buttons as those inside ButtonsStacks; PageHistoryPayment walks this list to mark
        /// the current page, and it stays null until a non-null result is laid out with _numbutton
        /// 0.
        /// </summary>
        public List<Button> Buttons { get; private set; }
        /// <summary>
        /// Used only to toggle IsBusy and the back button around each request.
        /// </summary>
        public ContentPage Page { get; private set; }
        /// <summary>
        /// Rebuilt from scratch on each layout call, so it holds only the payments of the page last
        /// shown.
        /// </summary>
        public List<PolicyHistoricPayment> PolicyHistoricPaymentList { get; private set; }
        public Policy Policy { get; private set; }
        public StackLayout buttontackLayout = new StackLayout();

        CultureInfo culture = new CultureInfo("en-US");



        /// <summary>
        /// The cast requires the session to hold a Policy under "policy"; any other type throws
        /// here, and policiyPeriods must not be null because it is enumerated.
        /// </summary>
        public PaymentHistoryViewModel(ContentPage Page, PolicyPeriod[] policiyPeriods)
        {
            this.Page = Page;

            this.ImBeautiful = Session.ImBeautiful;

            List<StandarObjectList> periods = new List<StandarObjectList>{}; 

            //EL SIGUIENTE ES PARA CARGAR LA POLIZA SELECCIONADA
            this.Policy = (Policy)Session.Content["policy"];

            PoliciyPeriods = policiyPeriods;
            // A Compania of exactly "911" switches the title to a different localized key; any
            // other value, including null, uses the default key.
            if (this.Policy.Compania != "911")
            {
                PaymentHistory = _._("dashboard_payment_history");
            }
            else
            {
                PaymentHistory = _._("dashboard_payment_history_vl");
            }            
            //Primer elemento como informativo
            periods.Add(new StandarObjectList { ObjectId = "", ObjectName = _._("select_option")});

            // Each period maps Value to ObjectId and Texto to ObjectName, so the selected ObjectId
            // is what is later sent to the service as "dates".
            foreach (PolicyPeriod _PolicyPeriod in PoliciyPeriods)
            {
                periods.Add(new StandarObjectList { ObjectId = _PolicyPeriod.Value, ObjectName = _PolicyPeriod.Texto });
            }

            Period = periods;
            // Starting on the placeholder means the first select_period call takes the empty
            // branch and requests nothing.
            PeriodSelected = periods[0];
        }

        /// <summary>
        /// Entry point for a period change; it always passes 0 as the button number so the
        /// pagination buttons are rebuilt for the new period.
        /// </summary>
        public async Task select_period()
        {

            // The placeholder has an empty ObjectId, so this check separates a real period from
            // "select option".
            if (PeriodSelected.ObjectId != "")
            {
                StandarObjectList _PeriodSelected = PeriodSelected;
                //Bloqueo la pagina
                Page.IsBusy = true;
                // The back button is hidden while busy, so the user cannot leave the page while
                // the request is pending.
                NavigationPage.SetHasBackButton(Page, false);

                List<KeyValuePair<string, string>> Periods = new List<KeyValuePair<string, string>>();
                // Only the period is sent here; PageHistoryPayment adds a "limit" pair with the
                // offset for later pages.
                Periods.Add(new KeyValuePair<string, string>("dates", _PeriodSelected.ObjectId));


               try
                {
                    // The JWT is read from Session.Content; a non-string value there becomes null
                    // through the as cast.
                    PolicyPayments PolicyHistoryPayment = await WebService.GetDataHistoricByPolicyAndPeriods(Session.Content["jwt"] as String, Periods);

                    // Busy state and the back button are restored before the layout is built, on
                    // both the success and the error path.
                    Page.IsBusy = false;
                    NavigationPage.SetHasBackButton(Page, true);
                    // Button number 0 tells PaymentHistoryLayout to rebuild Buttons and
                    // ButtonsStacks from the new pagination value.
                    PaymentHistoryLayout(PolicyHistoryPayment, 0);
                }
                catch (WebserviceException mexc)
                {
                    Page.IsBusy = false;
                    NavigationPage.SetHasBackButton(Page, true);
                    await PageService.DisplayAlert(_._("error_ocurred"), mexc.Message, _._("accept"));
                }
                
            }
            else
            {
                //Bloqueo la pagina
                Page.IsBusy = true;
                NavigationPage.SetHasBackButton(Page, false);

                // With a null result the layout method only replaces its lists with empty ones and
                // raises no change notification, so bound views keep what they showed before.
                PaymentHistoryLayout(null, 0);

                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
            }

        }


        /// <summary>
        /// Builds all views from one service response; _numbutton 0 means a fresh period (rebuild
        /// page buttons) and any other value means a page click (keep the existing buttons).
        /// </summary>
        private void PaymentHistoryLayout(PolicyPayments policyHistoryPayment,int _numbutton)
        {

            // Row counter used only to alternate background colors.
            int x = 0;
            // Overwritten for each row before use, so the White start value is never applied.
            Color color = Color.White;
            bool pageButtonsVisible = false;
            // Index of the last page button: the loop below makes pagination + 1 buttons.
            int pagination = 0;
            // Membership test only: a total that is a multiple of ten fills its last page exactly.
            List<int> TotalPaymentList = new List<int>{10, 20, 30, 40, 50, 60, 70, 80, 90, 100}; //Esto se utilizara logica de paginacion
            PolicyHistoricPaymentList = new List<PolicyHistoricPayment>();//Creamos la lista
            PaymentHistoryStacks = new List<View>();//Creamos los stacklayout
            ButtonsStacks = new List<View>();//Creamos los Botones
            // Everything that fills the views or raises notifications sits inside this check; a
            // null response only leaves the lists freshly emptied.
            if (policyHistoryPayment != null)
            {
                //paginacion el payment total actualmente siempre es 10 pero para la logica de paginacion se hace el siguiente codigo
                if (TotalPaymentList.Contains(policyHistoryPayment.TotalPaymemts))
                {
                    // Example: TotalPaymemts 30 is in the list, so Pagination "3" gives 2 and
                    // three buttons (1–3); with TotalPaymemts 25, Pagination "3" gives 3 and four
                    // buttons. int.Parse throws if Pagination is null or not an integer.
                    pagination = int.Parse(policyHistoryPayment.Pagination) - 1; //esto es para mostrar todos los botones de la paginacion
                }
                else
                {
                    pagination = int.Parse(policyHistoryPayment.Pagination); //esto es para mostrar todos los botones de la paginacion
                }
                
                //Label de Titulo
                /*********AQUI EMPIEZA EL TITULO***********/
                StackLayout StacklayoutTitle = new StackLayout
                {
                    Spacing = 0, //Only control contents at top an bottom 
                    Padding = new Thickness(0, 0, 0, 0), //Only control contents at top an bottom 
                    VerticalOptions = LayoutOptions.FillAndExpand,                    
                    Children = {
                        new StackLayout{
                            // The header holds five fixed-width columns (200, 150, 150, 150, 250)
                            // in the same order and widths as each payment row, which keeps the
                            // titles aligned over their values.
                            Orientation = StackOrientation.Horizontal,
                            Padding = new Thickness(8, 2, 8, 2),
                            BackgroundColor = Color.FromHex("#032550"),
                            Children = {
                                new Grid
                                {
                                    // A single fixed-width column per grid sets each field's
                                    // width; changing a width here needs the same change in the
                                    // matching row grid.
                                    ColumnSpacing = 0,
                                    RowSpacing = 0,
                                    Margin = new Thickness(0, 5),
                                    ColumnDefinitions = {
                                        new ColumnDefinition {Width = 200}
                                    },
                                    BackgroundColor = Color.FromHex("#032550"),
                                    Children = {
                                        new Label {Text = _._("payment_method"), Style = Resource("DashboardTitleLabelStyle") as Style, HorizontalOptions = LayoutOptions.Center}
                                    }
                                },
                                new Grid
                                {
                                    ColumnSpacing = 0,
                                    RowSpacing = 0,
                                    Margin = new Thickness(0, 5),
                                    ColumnDefinitions = {
                                        new ColumnDefinition {Width = 150}
                                    },
                                    BackgroundColor = Color.FromHex("#032550"),
                                    Children = {
                                        new Label {Text = _._("amount"), Style = Resource("DashboardTitleLabelStyle") as Style, HorizontalOptions = LayoutOptions.Center}
                                    }
                                },
                                new Grid
                                { 
                                    ColumnSpacing = 0,
                                    RowSpacing = 0,
                                    Margin = new Thickness(0, 5),
                                    ColumnDefinitions = {
                                        new ColumnDefinition {Width = 150}
                                    },
                                    BackgroundColor = Color.FromHex("#032550"),
                                    Children = {
                                        new Label {Text = _._("transaction_id"), Style = Resource("DashboardTitleLabelStyle") as Style, HorizontalOptions = LayoutOptions.Center}
                                    }
                                },                               
                                new Grid
                                { 
                                    ColumnSpacing = 0,
                                    RowSpacing = 0,
                                    Margin = new Thickness(0, 5),
                                    ColumnDefinitions = {
                                        new ColumnDefinition {Width = 150}
                                    },
                                    BackgroundColor = Color.FromHex("#032550"),
                                    Children = {
                                        new Label {Text = _._("date"), Style = Resource("DashboardTitleLabelStyle") as Style, HorizontalOptions = LayoutOptions.Center}
                                    }
                                },
                                new Grid
                                { 
                                    ColumnSpacing = 0,
                                    RowSpacing = 0,
                                    Margin = new Thickness(0, 5),
                                    ColumnDefinitions = {
                                        new ColumnDefinition {Width = 250}
                                    },
                                    BackgroundColor = Color.FromHex("#032550"),
                                    Children = {
                                        new Label {Text = _._("status"), Style = Resource("DashboardTitleLabelStyle") as Style, HorizontalOptions = LayoutOptions.Center}
                                    }
                                }                               
                            }
                        }
                       }
                };
                
                // Added first, so the header is always at index 0 of PaymentHistoryStacks.
                PaymentHistoryStacks.Add(StacklayoutTitle); //Aqui agregamos los Stacklayout Dependiendo de la cantidad de polizas.
                //AQUI TERMINA EL TITULO

                /*********AQUI EMPIEZA EL LISTADO DE POLIZAS***********/
                /*
                 * x sirve para todo el contenido dentro del layout (secciones de stacklayout o polizas) el cual sirve para pintar el background del control.
                 *el background siempre alternará entre dos tonos de gris.
                 */

                foreach (RalsavoDictionary<string, object> _Payment in policyHistoryPayment.Payments)
                {
                    PolicyHistoricPayment policyHistoricPayment = new PolicyHistoricPayment { };
                    // Each field is read with "as String", so a non-string value becomes null and
                    // the label shows empty. Only TotalAmount, which is parsed, fails on null. A
                    // missing key follows RalsavoDictionary's indexer behaviour.
                    policyHistoricPayment.PaymentType = _Payment["payment_type"] as String;
                    policyHistoricPayment.PostedDate = _Payment["posted_date"] as String;
                    policyHistoricPayment.TotalAmount = _Payment["total_amount"] as String;
                    policyHistoricPayment.TransactionId = _Payment["transaction_id"] as String;
                    policyHistoricPayment.StatusTransaction = _Payment["status_transaction"] as String;
                    // StatusId and StatusTransaction are only kept in PolicyHistoricPaymentList;
                    // the row shows StatusText.
                    policyHistoricPayment.StatusId = _Payment["status_id"] as String;
                    policyHistoricPayment.StatusText = _Payment["statusText"] as String;
                    PolicyHistoricPaymentList.Add(policyHistoricPayment);
 
                    // Incremented before the parity test, so the first row (x = 1) gets #EEECED,
                    // the second #fafafa, and so on.
                    x++;

                    if (x % 2 == 0)
                    {
                        color = Color.FromHex("#fafafa");
                    }
                    else
                    {
                        color = Color.FromHex("#EEECED");
                    }


                    // The amount cell parses TotalAmount with the invariant culture (dot decimal)
                    // and formats it with "N2" under the current culture, so "1234.5" shows as "$
                    // 1,234.50" with en-US settings; a null or non-numeric amount throws and stops
                    // the whole layout.
                    StackLayout paymentRow = new StackLayout
                    {
                        Spacing = 0, //Only control contents at top an bottom 
                        Padding = new Thickness(0, 0, 0, 0), //Only control contents at top an bottom 
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = color,
                        Children = {
                            new StackLayout{
                                // Horizontal row of five cells whose order matches the header:
                                // type, amount, transaction id, date, status.
                                Orientation = StackOrientation.Horizontal,
                                Padding = new Thickness(8, 2, 8, 2),
                                Children = {
                                    new Grid
                                        {
                                        ColumnSpacing = 0,
                                        RowSpacing = 0,
                                        Margin = new Thickness(0, 5),
                                        ColumnDefinitions = {
                                            new ColumnDefinition { Width = 200 }
                                        }, 
                                        Children = {
                                            new Label {Text = policyHistoricPayment.PaymentType, Style = Resource("PolicyViewTitle") as Style, HorizontalOptions = LayoutOptions.Center}

                                        }
                                    },
                                    new Grid
                                    {
                                        ColumnSpacing = 0,
                                        RowSpacing = 0,
                                        Margin = new Thickness(0, 5),
                                        ColumnDefinitions = {
                                            new ColumnDefinition { Width = 150 }
                                        }, 
                                        Children = {
                                            new Label {Text = "$ "+ double.Parse(policyHistoricPayment.TotalAmount, CultureInfo.InvariantCulture).ToString("N2"), Style = Resource("ViewText") as Style, HorizontalOptions = LayoutOptions.Center}
                                        }
                                    },
                                    new Grid
                                    {
                                        ColumnSpacing = 0,
                                        RowSpacing = 0,
                                        Margin = new Thickness(0, 5),
                                        ColumnDefinitions = {
                                            new ColumnDefinition { Width = 150 }
                                        }, 
                                        Children = {
                                            new Label {Text = policyHistoricPayment.TransactionId, Style = Resource("ViewText") as Style, HorizontalOptions = LayoutOptions.Center}
                                        }
                                    },
                                    new Grid
                                    {
                                        ColumnSpacing = 0,
                                        RowSpacing = 0,
                                        Margin = new Thickness(0, 5),
                                        ColumnDefinitions = {
                                            new ColumnDefinition { Width = 150 }
                                        }, 
                                        Children = {
                                            new Label {Text = policyHistoricPayment.PostedDate, Style = Resource("ViewText") as Style, HorizontalOptions = LayoutOptions.Center}
                                        }
                                    },   
                                    new Grid
                                    {
                                        ColumnSpacing = 0,
                                        RowSpacing = 0,
                                        Margin = new Thickness(0, 5),
                                        ColumnDefinitions = {
                                            new ColumnDefinition { Width = 250 }
                                        }, 
                                        Children = {
                                            new Label {Text = policyHistoricPayment.StatusText, Style = Resource("ViewText") as Style, HorizontalOptions = LayoutOptions.Center}
                                        }
                                    }        
                                }                      
                            }
                        }
                    };                   

                    // Rows follow the header in the order the service returned the payments.
                    PaymentHistoryStacks.Add(paymentRow);
                }
                //Botones para paginacion
                //premero verificaremos si es necesario colocar una paginacion
                //siempre estara dentro de un if para comprobar los 10 policyHistoryPayment
                if (_numbutton == 0)
                {
                    // Replaced only on a period change; on page clicks the existing buttons keep
                    // their state and PageHistoryPayment restyles them.
                    Buttons = new List<Button>();
                    // When pagination is 0, a single page needs no buttons, so ButtonsStacks stays
                    // empty and Buttons stays an empty list.
                    if (pagination > 0)
                    {
                        // Set only here, so every button created below is visible.
                        pageButtonsVisible = true;

                        StackLayout stackLayoutButton = new StackLayout
                        {
                            Spacing = 0, //Only control contents at top an bottom 
                            Padding = new Thickness(0, 0, 0, 0), //Only control contents at top an bottom 
                            VerticalOptions = LayoutOptions.Center,
                            Orientation = StackOrientation.Horizontal
                        };
                        // Inclusive bound: pagination 2 creates buttons for i = 0, 1, 2.
                        for (int i = 0; i <= pagination; i++)
                        {
                            // numpage is the 1-based label and numbusqueda the offset sent as
                            // "limit": button 3 has i = 2 and sends "20", ten payments per page.
                            int numpage = 1 + i;
                            int numbusqueda = i * 10;

                            // Only used as the element for Device.GetNamedSize below; it is
                            // replaced by the real button in both branches.
                            Button buttontemp = new Button();
                            //aqui pinto la pagina real y sus numeros
                            if (i == 0)
                            {
                                //Aqui el boton por defecto seleccionado
                                Button temp = new Button
                                {
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    IsVisible = pageButtonsVisible,
                                    Margin = new Thickness(8, 0),
                                    Command = new Command(async () =>
                                    {
                                        // numpage and numbusqueda are declared inside the loop
                                        // body, so each command captures its own pair and not the
                                        // final loop values.
                                        await PageHistoryPayment(numbusqueda.ToString(),numpage);
                                    }),
                                    Style = Resource("PrimaryButton") as Style,
                                    FontSize = Device.GetNamedSize(NamedSize.Large, buttontemp),
                                    Text = numpage.ToString() ?? "",
                                    IsEnabled = false,
                                };

                                
                                // The first button starts styled as selected and disabled,
                                // matching the page just loaded.
                                buttontemp = temp;

                            }
                            else
                            {
                                //Aqui dibujo los demas botones
                                Button temp = new Button
                                {
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    IsVisible = pageButtonsVisible,
                                    Margin = new Thickness(8, 0),
                                    Command = new Command(async () =>
                                    {
                                        // Later buttons start enabled, with no style and the
                                        // medium font; PageHistoryPayment swaps these looks when a
                                        // page is chosen.
                                        await PageHistoryPayment(numbusqueda.ToString(), numpage);
                                    }),
                                    FontSize = Device.GetNamedSize(NamedSize.Medium, buttontemp),
                                    Text = numpage.ToString() ?? "",
                                };

                                buttontemp = temp;
                            }
                            //Cargamos los Botones a la lista
                            Buttons.Add(buttontemp);
                            //Stacklayoutbutton es el layout que contendrá los botones
                            stackLayoutButton.Children.Add(buttontemp);
                        }
                        // All buttons share one horizontal StackLayout, which becomes the only
                        // entry of ButtonsStacks.
                        ButtonsStacks.Add(stackLayoutButton);
                    }                    

                    OnPropertyChanged("ButtonsStacks");/*Me permite actualizar el los controles atraves de las propiedades, el pase por parametro es un string que indica el nombre de la propiedad del viewmodel
                    Esto actualiza las vistas que usan el binding de esta propiedad.*/
                }
                
                // Raised on every non-null layout, for page clicks too, so the rows refresh even
                // when the buttons are kept.
                OnPropertyChanged("PaymentHistoryStacks");
            }
        }

        /// <summary>
        /// Runs from a page button: it first marks the chosen button, then fetches that page's
        /// offset and relays out with numbutton (at least 1), so Buttons is not rebuilt.
        /// </summary>
        private async Task PageHistoryPayment(string numbusqueda, int numbutton)
        {
            // The match is by the button's Text against the page number, so labels must remain the
            // plain numbers set when the buttons were built.
            foreach (Button _Button in Buttons)
            {
                //El boton seleccionado es marcado con el estilo PrimaryButton
                if (_Button.Text == numbutton.ToString())
                {
                    _Button.Style = Resource("PrimaryButton") as Style;
                    // Disabling the current page's button stops it from being clicked again while
                    // it is shown.
                    _Button.IsEnabled = false;
                    _Button.FontSize = Device.GetNamedSize(NamedSize.Large, _Button);
                }
                else
                {
                    _Button.IsEnabled = true;
                    // Clearing the style drops PrimaryButton, returning the button to the default
                    // look used for unselected pages.
                    _Button.Style = null;
                    _Button.FontSize = Device.GetNamedSize(NamedSize.Medium, _Button);
                }
            }

            // If the picker was moved back to the placeholder, no request is made even though the
            // buttons were already restyled.
            if (PeriodSelected.ObjectId != "")
            {
                StandarObjectList _PeriodSelected = PeriodSelected;
                //Bloqueo la pagina
                Page.IsBusy = true;
                NavigationPage.SetHasBackButton(Page, false);

                List<KeyValuePair<string, string>> Periods = new List<KeyValuePair<string, string>>();
                Periods.Add(new KeyValuePair<string, string>("dates", _PeriodSelected.ObjectId));
                // The offset string comes from the button (0, 10, 20, …), paired with the same
                // "dates" value as in select_period.
                Periods.Add(new KeyValuePair<string, string>("limit", numbusqueda));


                try
                {
                    PolicyPayments PolicyHistoryPayment = await WebService.GetDataHistoricByPolicyAndPeriods(Session.Content["jwt"] as String, Periods);

                    Page.IsBusy = false;
                    NavigationPage.SetHasBackButton(Page, true);
                    // A non-zero numbutton keeps the existing page buttons; only the header and
                    // rows are rebuilt.
                    PaymentHistoryLayout(PolicyHistoryPayment,numbutton);
                }
                catch (WebserviceException mexc)
                {
                    Page.IsBusy = false;
                    NavigationPage.SetHasBackButton(Page, true);
                    // On failure the buttons keep their new highlight while the rows still show
                    // the previous page.
                    await PageService.DisplayAlert(_._("error_ocurred"), mexc.Message, _._("accept"));
                }
            }
            else
            {
                //Bloqueo la pagina
                Page.IsBusy = true;
                NavigationPage.SetHasBackButton(Page, false);

                // Same empty-result path as in select_period: lists are emptied without any change
                // notification.
                PaymentHistoryLayout(null, numbutton);

                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
            }
        }
    }
}
