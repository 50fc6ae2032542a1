/*
 * Builds a view model for a billing screen that reads the current policy and its billing records
 * from the session and groups the records into one accordion section per year. Each section holds
 * a list of receipt numbers. Tapping a row asks the user to confirm a slow operation, downloads
 * the PDF using the session's "jwt" value, and hands the stream to the platform share service. Any
 * failure in the download or share is shown as an alert. The page is kept busy, with its back
 * button hidden, while this runs.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ObteRio
{
    class BillingViewModel : BaseViewModel
    {
        public Boolean ImBeautiful { get; set; }
        public List<View> ButtonsBilling { get; private set; }
        public Policy Policy { get; private set; }
        public String PolicyNumber { get; private set; }
        public Billing[] _billings { get; private set; }
        public ContentPage Page { get; private set; }
        public String NoData { get; private set; }
        public bool BillingLabelVisible { get; private set; }

        public BillingViewModel(ContentPage Page)
        {
            this.ImBeautiful = this.Session.ImBeautiful;

            // The session must already hold a Policy under "policy", because this cast fails on
            // any other value.
            this.Policy = (Policy)this.Session.Content["policy"];
            this.PolicyNumber = this.Policy.PolicyNumber;

            // electronic_billing must be already loaded in Session.Content
            this._billings = (this.Session.Content["electronic_billing"] as Billing[
                ]);

            this.ButtonsBilling = new List<View>();

            // GetBillingData also sets BillingLabelVisible, so that flag is ready once the
            // constructor ends.
            var accordion = new Accordion() { FirstExpaned = true, DataSource = GetBillingData(this._billings) };
            accordion.DataBind();

            this.ButtonsBilling.Add(new StackLayout()
            {
                Children =
                {
                    new Label { Text = _._("years"), HorizontalTextAlignment = TextAlignment.Center, Font = Font.SystemFontOfSize(12, FontAttributes.Bold) },
                    accordion
                }
            });

            this.UpdateLanguage();

            // Page is stored after the accordion is built, which works because row taps only read
            // Page when they happen.
            this.Page = Page;
        } // END constructor Billing

        public void UpdateLanguage()
        {
            // Re-reads the localised no-data text and can be called again after the language
            // changes.
            this.NoData = _._("no_data");
        }

        public async Task ShowDocumentBilling(Billing billing)
        {
            bool ans = await this.PageService.DisplayAlert(
                _._("slow_operation_title"),
                _._("slow_operation_message"),
                _._("accept"),
                _._("cancel"));
            // Nothing happens if the user cancels or the billing is null.
            if (ans && billing != null)
            {
                this.Page.IsBusy = true;
                NavigationPage.SetHasBackButton(this.Page, false);
                // Because the catch turns every exception into an alert, the busy flag and back
                // button below are restored after both success and failure.
                try
                {
                    // PdfBase is sent together with the session token, and the returned stream is
                    // shared as "<ComprobanteNum>.pdf".
                    var streamFile = await this.WebService.DocumentBilling(billing.PdfBase, this.Session.Content["jwt"] as string);

                    var _shareable = DependencyService.Get<IShareable>();
                    _shareable.OpenShareIntent(streamFile, billing.ComprobanteNum + ".pdf", "application/pdf");
                }
                catch (Exception ex)
                {
                    await this.PageService.DisplayAlert(
                        _._("error_ocurred"),
                        _._(ex.Message),
                        _._("accept"),
                        null);
                }
                this.Page.IsBusy = false;
                NavigationPage.SetHasBackButton(this.Page, true);
            }
        }

        /// <summary>
        /// An async void event handler; ShowDocumentBilling shows any fault of the download or
        /// share as an alert.
        /// </summary>
        private async void OnListItemClicked(object o, ItemTappedEventArgs e)
        {
            // Items come from the SimpleObject lists that GetBillingData gives to each ListView.
            SimpleObject row = e.Item as SimpleObject;

            await this.ShowDocumentBilling(row.BillingDocument);
        }

        public List<Accordion.AccordionSource> GetBillingData(Billing[] billings)
        {
            var sourceAccordinados = new List<Accordion.AccordionSource>();
            List<string> auxYear = new List<string>();

            // An empty array yields no sections and sets BillingLabelVisible to true.
            if (billings.Length == 0)
            {
                BillingLabelVisible = true;
            } else {
                BillingLabelVisible = false;
            }

            foreach (Billing billing in billings)
            {
                // Only the first billing of each year, which is not yet in auxYear, builds a
                // section; later billings of that year are skipped.
                if (!auxYear.Contains(billing.Anio))
                {//Si aun no hemos creado este acordion

                    var sources = new List<SimpleObject>();
                    // A second pass over the whole array gathers every billing with this year,
                    // keeping their order in the array.
                    foreach (Billing b in billings)
                    {
                        if (billing.Anio == b.Anio)
                        {
                            sources.Add(new SimpleObject { TextValue = b.ComprobanteNum, DataValue = b.ComprobanteNum, BillingDocument = b });
                            auxYear.Add(b.ComprobanteNum);
                        }
                    }

                    var listView = new ListView
                    {
                        ItemsSource = sources,
                        ItemTemplate = new DataTemplate(typeof(ListDataViewCell))
                    };
                    // Each section's ListView gets its own tap handler that opens the tapped
                    // document.
                    listView.ItemTapped += OnListItemClicked;

                    var newSource = new Accordion.AccordionSource
                    {
                        HeaderText = billing.Anio,
                        HeaderTextColor = Color.White,
                        HeaderBackGroundColor = Color.FromHex("#032550"),
                        ContentItems = listView
                    };
                    // Sections follow the order in which years first appear. For example, years
                    // 2020, 2021, 2020 give a 2020 section with two rows, then a 2021 section with
                    // one row.
                    auxYear.Add(billing.Anio);
                    sourceAccordinados.Add(newSource);
                }
            }

                    
            return sourceAccordinados;
        }
                        
        public class ListDataViewCell : ViewCell
        {
            public ListDataViewCell()
            {
                var displayName = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = Color.FromHex("#032550")
                };
                // TextValue and DataValue both carry the receipt number, so the cell shows it as
                // text and also keeps it in ClassId.
                displayName.SetBinding (Label.TextProperty, "TextValue");
                displayName.SetBinding(Label.ClassIdProperty, "DataValue");


                View = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Padding = new Thickness(12, 8),
                    Children =
                    {
                        displayName
                    }
                };
            }
        }
                        
        /// <summary>
        /// Row model: TextValue and DataValue are shown by ListDataViewCell, and BillingDocument is
        /// the record opened when the row is tapped.
        /// </summary>
        public class SimpleObject
        {
            public string TextValue { get; set; }

            public string DataValue { get; set; }

            public Billing BillingDocument { get; set; }
        }
    } // END BillingViewModel
} //END ObteRio
