/*
 * Shows one button for each plan document kept in Session.Content and lets the user download and
 * share that document as a PDF. The constructor reads the policy, the document array and a display
 * flag from the session and builds the buttons up front. Tapping a button runs ShowDocument, which
 * asks the user to confirm, fetches the stream with the session's "jwt" token, and passes it to
 * the platform IShareable service. While the download runs, the page is marked busy and its back
 * button is hidden.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ObteRio
{
    public class PlanViewModel : BaseViewModel
    {
        public bool ImBeautiful { get; set; }
        public List<View> ButtonsPlans { get; private set; }
        public Policy Policy { get; private set; }
        public Document[] _documents { get; private set; }
        public ContentPage Page { get; private set; }
        public string MyPlan { get; private set; }
        /// <summary>
        /// Session.Content must already hold "policy" as a Policy and "plan_documents" before this
        /// runs.
        /// </summary>
        public PlanViewModel(ContentPage Page)
        {
            ImBeautiful = Session.ImBeautiful;
            Policy = (Policy)Session.Content["policy"];
            _documents = Session.Content["plan_documents"] as Document[];
            // Buttons are built before Page is set, which works because the commands read Page
            // only when tapped.
            ButtonsPlans = this.initButtons(_documents);
            this.Page = Page;
            // Company code "212" selects the alternate title key; every other code uses the
            // default one.
            if (Policy.Compania!="212")
                MyPlan = _._("dashboard_my_plan");
            else
                MyPlan = _._("dashboard_my_plan_gl");

        }

        private List<View> initButtons(Document[] documents)
        {
            var buttons=new List<View>();
            foreach(Document document in documents)
            {
                // Each command captures its own document. The text is taken from Label once, so an
                // existing button keeps its text after the language changes.
                buttons.Add(new Button() { 
                    Style= Resource("PrimaryButton") as Style,
                    Text = document.Label,
                    Command= new Command(
                        async () => await this.ShowDocument(document)
                    )
                });
            }

            return buttons;
        }

        public async Task ShowDocument(Document document)
        {
            var confirm = await this.PageService.DisplayAlert(_._("slow_operation_title"), _._("slow_operation_message"), _._("accept"), _._("cancel"));
            if (confirm)
            {
                // The null check comes only after the user has confirmed.
                if (document == null)
                    return;

                Page.IsBusy = true;
                NavigationPage.SetHasBackButton(Page, false);

                try
                {
                    // The token is read from the session at tap time, not at construction.
                    Stream stream = await this.WebService.Document(document.Download, Session.Content["jwt"] as string);

                    DependencyService.Get<IShareable>().OpenShareIntent(stream, document.Label + ".pdf", "application/pdf");
                }
                catch (WebserviceException exception)
                {
					// The exception message is looked up as a translation key before it is shown.
					await this.PageService.DisplayAlert(_._("error_ocurred"), _._(exception.Message), _._("accept"), null);
                }
                // Busy state and the back button are restored after a success or a caught
                // WebserviceException.
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
            }
            
        }
    }
}
