/*
 * Builds the medical case history screen. The constructor turns each case into one card showing
 * patient name, case number and translated status. Each card has a button that loads the case
 * detail into a popup, and a download button for cases that pass the code checks. Cards are
 * collected in MedicalCasesStacks, and MensajeNoDatos gets the "no data" text when the array is
 * empty. Both handlers set Page_.IsBusy and hide the back button while a web request runs, then
 * restore them. The handlers read the "jwt" entry of Session.Content, and the constructor reads
 * "eobs".
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ObteRio
{
    public class MedicalCasesHistoryViewModel : BaseViewModel
    {
        /// <summary>
        /// Overwritten with the detail response on each ViewMedicalCase call and handed to the
        /// popup.
        /// </summary>
        public MedicalCaseDetail[] _MedicalCase;
        /// <summary>
        /// Copied from Session.ImBeautiful once, in the constructor.
        /// </summary>
        public bool ImBeautiful { get; set; }
        public Policy Policy { get; private set; }

        public ContentPage Page_ { get; private set; }

        public string ProviderName { get; set; }

        public string HistoryDate { get; set; } = "";
        public string MensajeNoDatos { get; set; } = "";

        public ICommand SearchCommand { get; private set; }
        public ICommand SearchCommandEOB { get; private set; }

        /// <summary>
        /// Set to the array given to the constructor and may be null.
        /// </summary>
        public MedicalCase[] MedicalCase { get; private set; }

        /// <summary>
        /// Stays null when the constructor receives a null array, and is an empty list when the
        /// array is empty.
        /// </summary>
        public List<View> MedicalCasesStacks { get; private set; }

        public PolicyEob[] PolicyEobs { get; set; }

        /// <summary>
        /// Builds every card up front; nothing is rebuilt later if MedicalCase changes. The cards
        /// use the styles "PolicyViewTitle", "ViewText" and "PrimaryButton" and the "FontBold"
        /// resource, looked up through Resource.
        /// </summary>
        public MedicalCasesHistoryViewModel(ContentPage Page, MedicalCase[] medicalCase)
        {
            // The as cast yields null rather than throwing when the stored value is not a
            // PolicyEob array.
            PolicyEobs = this.Session.Content["eobs"] as PolicyEob[];

            Page_ = Page;
            ImBeautiful = Session.ImBeautiful;

            MedicalCase = medicalCase;
            MensajeNoDatos = "";
            if (MedicalCase != null)
            {
                MedicalCasesStacks = new List<View>();
                // Holds the final case so the loop can leave its separator off. For cases A, B and
                // C, A and B get separators and C does not. The comparison is by reference.
                var last = MedicalCase.Length > 0 ? MedicalCase[MedicalCase.Length - 1] : null;
                foreach (var medicalcasedata in MedicalCase)
                {
                    /*frame*/
                    var frame = new StackLayout() { Orientation = StackOrientation.Vertical };
                    // Each case's frame stacks its rows vertically: name, case number, status, the
                    // button row, then the optional separator.
                    frame.HorizontalOptions = LayoutOptions.FillAndExpand;                    

                    /*Separator*/
                    var separator = new BoxView {HeightRequest = 1, HorizontalOptions= LayoutOptions.Fill, Color = Color.FromHex("#cbcaca"), Margin =new Thickness { Top=10, Bottom=10} };

                    // Horizontal row that always holds the view-detail control and sometimes the
                    // download control beside it.
                    var content = new StackLayout() { Orientation = StackOrientation.Horizontal };
                    content.HorizontalOptions = LayoutOptions.FillAndExpand;

        

                    // Each label row is two grids: a 120-wide caption column, then a 210-wide
                    // value column.
                    var containerStack = new StackLayout() { Orientation = StackOrientation.Horizontal };
                    containerStack.HorizontalOptions = LayoutOptions.FillAndExpand;

                    var caseNumberDetail = new StackLayout() { Orientation = StackOrientation.Horizontal };
                    caseNumberDetail.HorizontalOptions = LayoutOptions.FillAndExpand;

                    var caseStatusDetail = new StackLayout() { Orientation = StackOrientation.Horizontal };
                    caseStatusDetail.HorizontalOptions = LayoutOptions.FillAndExpand;

                    var viewDetailStack = new StackLayout() { Orientation = StackOrientation.Horizontal };
                    viewDetailStack.HorizontalOptions = LayoutOptions.FillAndExpand;

                    var downloadStack = new StackLayout() { Orientation = StackOrientation.Horizontal };
                    downloadStack.HorizontalOptions = LayoutOptions.FillAndExpand;


                    /*begin detail*/

                    /*NAME*/
                    containerStack.Children.Add(
                   new Grid() { ColumnSpacing = 0, RowSpacing = 0, Padding = new Thickness(0, 0, 0, 0), ColumnDefinitions = { new ColumnDefinition() { Width = 120 } }, Children = {
                       new Label { Text = _._("pacient_name")+"" ?? "", Style = (Style)Resource("PolicyViewTitle"), FontFamily = Resource("FontBold").ToString() },
                   }
               });
                    // Value column for the patient name; the text is taken as-is from the case.
                    containerStack.Children.Add(
                    new Grid() { ColumnSpacing = 0, RowSpacing = 0, Padding = new Thickness(0, 0, 0, 0), ColumnDefinitions = { new ColumnDefinition() { Width = 210 } }, Children = {
                        new Label { Text = medicalcasedata.ClientName, Style = (Style)Resource("ViewText")}
                    }
                });

                    /*CASENUM*/
                    caseNumberDetail.Children.Add(
                   new Grid() { ColumnSpacing = 0, RowSpacing = 0, Padding = new Thickness(0, 0, 0, 0), ColumnDefinitions = { new ColumnDefinition() { Width = 120 } }, Children = {
                       new Label { Text = _._("case_number")+": ", Style = (Style)Resource("PolicyViewTitle"), FontFamily = Resource("FontBold").ToString() },
                   }
               });
                    caseNumberDetail.Children.Add(
                   new Grid() { ColumnSpacing = 0, RowSpacing = 0, Padding = new Thickness(0, 0, 0, 0), ColumnDefinitions = { new ColumnDefinition() { Width = 210 } }, Children = {
                       new Label { Text = medicalcasedata.CaseNumber, Style = (Style)Resource("ViewText")}
                   }
               });

                    

                        /*case status*/
                        caseStatusDetail.Children.Add(
                   new Grid() { ColumnSpacing = 0, RowSpacing = 0, Padding = new Thickness(0, 0, 0, 0), ColumnDefinitions = { new ColumnDefinition() { Width = 120 } }, Children = {
                       new Label { Text = _._("status_case")+": ", Style = (Style)Resource("PolicyViewTitle"), FontFamily = Resource("FontBold").ToString() },
                   }
               });
                    // The status text is looked up through _._ using NombreEstado as the key.
                    caseStatusDetail.Children.Add(
                   new Grid() { ColumnSpacing = 0, RowSpacing = 0, Padding = new Thickness(0, 0, 0, 0), ColumnDefinitions = { new ColumnDefinition() { Width = 210 } }, Children = {
                       new Label { Text = _._(medicalcasedata.NombreEstado), Style = (Style)Resource("ViewText")}
                   }
               });

                    /* view detail button */
                    viewDetailStack.Children.Add(new Label { Text = _._("medical_view_detail") + ": ", Style = (Style)Resource("PolicyViewTitle"), FontFamily = Resource("FontBold").ToString(), VerticalOptions = LayoutOptions.Center });
                    // The lambda captures medicalcasedata. A C# foreach variable is fresh on each
                    // pass, so each button opens its own case rather than the last one.
                    viewDetailStack.Children.Add(
                        new Button()
                        {
                            VerticalOptions = LayoutOptions.Center,
                            WidthRequest = 40,
                            HeightRequest = 40,
                            Command = new Command(async () => await ViewMedicalCase(medicalcasedata.CaseNumber)),
                            Style = Resource("PrimaryButton") as Style,
                            Image = (FileImageSource)"search.png",

                        });

                    /* download button */
                    downloadStack.Children.Add(new Label { Text = _._("medical_view_vob_gob") + ": ", Style = (Style)Resource("PolicyViewTitle"), FontFamily = Resource("FontBold").ToString(), VerticalOptions = LayoutOptions.Center });
                    // Built for every case but attached only if the checks below pass, so cases
                    // that fail simply drop this stack.
                    downloadStack.Children.Add(
                        new Button()
                        {
                            VerticalOptions = LayoutOptions.Center,
                            WidthRequest = 40,
                            HeightRequest = 40,
                            Command = new Command(async () => await DownloadFile(medicalcasedata)),
                            Style = Resource("PrimaryButton") as Style,
                            Image = (FileImageSource)"eob.png"
                        });

                    // The order of these Add calls is the vertical order of rows on the card.
                    frame.Children.Add(containerStack);
                    frame.Children.Add(caseNumberDetail);
                    frame.Children.Add(caseStatusDetail);
                    content.Children.Add(viewDetailStack);

                    // Any exception from the eligibility checks is swallowed and only leaves out
                    // the download row; the card is still added. A null NoteType, PaisServicio or
                    // Red matches no value below.
                    try
                    {
                        // A case qualifies for download only when its note type is one of these
                        // three codes and the inner checks also pass.
                        if (medicalcasedata.NoteType == "1" || medicalcasedata.NoteType == "3" || medicalcasedata.NoteType == "12")
                        {
                            // A null TipoCarta passes this test, because only the exact string "0"
                            // is excluded.
                            if (medicalcasedata.CountryLatam && medicalcasedata.TipoCarta != "0")
                            {
                                // Each of the three branches adds the same shared row. Because
                                // they are exclusive, downloadStack is added at most once per card.
                                if (medicalcasedata.PaisServicio == "76" && medicalcasedata.PaisPoliza == "600" && medicalcasedata.Red == "18")
                                {
                                    content.Children.Add(downloadStack);
                                }
                                else if (medicalcasedata.PaisServicio == "76" && medicalcasedata.PaisPoliza != "600" && medicalcasedata.Red == "6")
                                {
                                    content.Children.Add(downloadStack);
                                }
                                else if (medicalcasedata.NetworkLatam)
                                {
                                    content.Children.Add(downloadStack);
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }

                    // Added after the download decision, so the row already holds every control it
                    // will show.
                    frame.Children.Add(content);

                    // Every card but the last gets a separator.
                    if (last != medicalcasedata && (MedicalCase.Length)!= 0)
                    {
                        // A new separator is created on each pass, so each frame owns its own
                        // BoxView.
                        frame.Children.Add(separator);
                    }

                    // Cards are appended in the same order as the input array.
                    MedicalCasesStacks.Add(frame);
                }

                // With an empty array the loop adds nothing, so only the message signals that
                // there are no cases.
                if (MedicalCase.Length == 0)
                {

                    MensajeNoDatos = _._("no_datos");
                }
            }
        }


        /// <summary>
        /// Requests the detail of one case with the session token and shows it in a popup. Only
        /// WebserviceException is handled; in that branch busy state and the back button are
        /// restored before the alert shows the service message.
        /// </summary>
        private async Task ViewMedicalCase(string casenumber)
        {            
            Page_.IsBusy = true;
            NavigationPage.SetHasBackButton(Page_, false);

            // Sent as a single "numero_caso" parameter holding the case number.
            List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();
            parameters.Add(new KeyValuePair<string, string>("numero_caso", casenumber));

            try
            {
                _MedicalCase = await WebService.MedicalCasesDetail(Session.Content["jwt"] as string, parameters);

                // The back button and busy flag are restored only after the popup push has been
                // awaited.
                await PageService.PushPopupAsync(new MedicalCaseDetailPopup(_MedicalCase), true);
                NavigationPage.SetHasBackButton(Page_, true);
                Page_.IsBusy = false;
            }
            catch (WebserviceException ex)
            {
                Page_.IsBusy = false;
                NavigationPage.SetHasBackButton(Page_, true);
                await PageService.DisplayAlert(_._("message_information"), ex.Message, _._("accept"), null);
            }
        }

        /// <summary>
        /// Asks first because the download is slow; cancelling the dialog returns without any
        /// request. On confirm, it fetches the document for the case and hands the stream to the
        /// platform's IShareable service as a PDF.
        /// </summary>
        public async Task DownloadFile(MedicalCase medicalCase)
        {
            if (await PageService.DisplayAlert(_._("slow_operation_title"), _._("slow_operation_message"), _._("accept"), _._("cancel")))
            {
                Page_.IsBusy = true;
                NavigationPage.SetHasBackButton(Page_, false);
                try
                {
                    var stream = await WebService.DocumentMedicalCases(Session.Content["jwt"] as string, medicalCase.CaseNumber, medicalCase.PolicyNumber, medicalCase.ClientName, medicalCase.NoteType, medicalCase.TipoCarta);
                    // For case "123" and client "ANA" the shared file is named "123_ANA.pdf".
                    DependencyService.Get<IShareable>().OpenShareIntent(stream, $"{medicalCase.CaseNumber}_{medicalCase.ClientName}.pdf", "application/pdf");
                }
                catch (Exception e)
                {
                    // Any failure is caught, and the exception message is passed through _._ as if
                    // it were a translation key.
                    await PageService.DisplayAlert(_._("error_ocurred"), _._(e.Message), _._("accept"), null);
                }
                // Runs after both success and a handled failure, so the page is never left busy by
                // a caught error.
                Page_.IsBusy = false;
                NavigationPage.SetHasBackButton(Page_, true);
            }
        }
    }
}
