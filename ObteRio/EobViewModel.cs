/*
 * Turns the claim array stored in Session.Content under "eobs" into a list of layout blocks that
 * the page can show, one per claim, each with the claim number, claim type and a download button.
 * The constructor reads session state, sets ContentStyle, then calls EobsLayout, which fills
 * EobsStacks. Each button calls DownloadFile for its own claim. DownloadFile asks for
 * confirmation, locks the page, fetches the document using the session's "jwt" value, and passes
 * the stream to the platform's IShareable service as a PDF.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ObteRio
{
    public class EobViewModel : BaseViewModel
    {
        public bool ImBeautiful { get; set; }
        public ContentPage Page { get; private set; }
        public PolicyEob[] PolicyEobs { get; set; }
        /// <summary>
        /// Rebuilt by EobsLayout. It stays empty when PolicyEobs is null and holds a single "N/A"
        /// block when the array has no items.
        /// </summary>
        public List<View> EobsStacks { get; private set; }

        public EobViewModel(ContentPage page)
        {
            ImBeautiful = Session.ImBeautiful;
            Page = page;
            // The as cast gives null when the entry is not a PolicyEob[], so the page then gets no
            // blocks at all.
            PolicyEobs = Session.Content["eobs"] as PolicyEob[];
            // This must be set before EobsLayout runs, because every value label built there reads
            // ContentStyle.
            ContentStyle = (Style)Resource("ViewText");
            EobsLayout();
        }

        private void EobsLayout()
        {
            EobsStacks = new List<View>();

            if (PolicyEobs != null)
            {
                if (PolicyEobs.Length > 0)
                {
                    // lastEob holds the last claim, or null when the array is empty; it is
                    // compared only in the separator check further down.
                    var lastEob = PolicyEobs.Length > 0 ? PolicyEobs[PolicyEobs.Length - 1] : null;

                    foreach (var eob in PolicyEobs)
                    {
                        // A fresh separator is created on each pass because a Xamarin.Forms view
                        // can sit in only one parent.
                        var lineSeparator = new BoxView
                        {
                            HeightRequest = 1,
                            HorizontalOptions = LayoutOptions.Fill,
                            Color = Color.FromHex("#cbcaca"),
                            Margin = new Thickness { Top = 10, Bottom = 10 }
                        };

                        var mainDocumentsStack = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand };
                        var claimNumberStack = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };
                        var claimTypeStack = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };
                        var downloadEobStack = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };
                        claimNumberStack.Children.Add(new Label { Text = $"{_._("claim_number")}: ", Style = (Style)Resource("PolicyViewTitle"), FontFamily = Resource("FontBold").ToString() });
                        claimNumberStack.Children.Add(new Label { Text = eob.ClaimNumber, Style = ContentStyle });
                        claimTypeStack.Children.Add(new Label { Text = $"{_._("claim_type")}: ", Style = (Style)Resource("PolicyViewTitle"), FontFamily = Resource("FontBold").ToString() });
                        claimTypeStack.Children.Add(new Label { Text = eob.ClaimType, Style = ContentStyle });
                        downloadEobStack.Children.Add(new Label { Text = $"{_._("download_eob")}: ", Style = (Style)Resource("PolicyViewTitle"), FontFamily = Resource("FontBold").ToString(), VerticalOptions = LayoutOptions.Center });
                        downloadEobStack.Children.Add(new Button
                        {
                            VerticalOptions = LayoutOptions.Center,
                            WidthRequest = 40,
                            HeightRequest = 40,
                            Command = new Command(async () => await DownloadFile(eob)),
                            Style = Resource("PrimaryButton") as Style,
                            Image = "search.png"
                        });

                        mainDocumentsStack.Children.Add(claimNumberStack);
                        mainDocumentsStack.Children.Add(claimTypeStack);
                        mainDocumentsStack.Children.Add(downloadEobStack);

                        // Every claim block but the last gets the separator line below it.
                        if (lastEob != eob && PolicyEobs.Length != 0)
                        {
                            mainDocumentsStack.Children.Add(lineSeparator);
                        }

                        // For three claims this adds three blocks, and only the first two end with
                        // a separator.
                        EobsStacks.Add(mainDocumentsStack);
                    }
                }
                else
                {
                    // Reached only for an empty array, so the user sees "N/A" instead of a blank
                    // area.
                    var documentNotFoundVertical = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand };
                    var documentNotFoundHorizontal = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };

                    documentNotFoundHorizontal.Children.Add(new Label { Text = "N/A", Style = ContentStyle });

                    documentNotFoundVertical.Children.Add(documentNotFoundHorizontal);

                    EobsStacks.Add(documentNotFoundVertical);
                }
            }
        }

        private Style SeparatorStyle { get; set; }

        private Style TitleStyle { get; set; }

        private Style ContentStyle { get; set; }

        private async Task DownloadFile(PolicyEob document)
        {
            // The alert resolves to true only when the accept button is chosen; cancelling leaves
            // the page untouched.
            if (await PageService.DisplayAlert(_._("slow_operation_title"), _._("slow_operation_message"), _._("accept"), _._("cancel")))
            {
                // The busy flag and the hidden back button keep the user on this page while the
                // download is awaited.
                Page.IsBusy = true;
                NavigationPage.SetHasBackButton(Page, false);

                try
                {
                    // The claim's Download value and the session token go to the web service,
                    // which returns the stream that is shared next.
                    var fileStream = await WebService.Document(document.Download, Session.Content["jwt"] as string);

                    DependencyService.Get<IShareable>().OpenShareIntent(fileStream, $"EobRALSAVO.pdf", "application/pdf");
                }
                catch (Exception e)
                {
                    // The exception message itself is passed to _._ as the key, and the alert has
                    // no cancel button.
                    await PageService.DisplayAlert(_._("error_ocurred"), _._(e.Message), _._("accept"), null);
                }

                // Runs after both a successful share and a caught failure, so the page is unlocked
                // either way.
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
            }
        }
    }
}
