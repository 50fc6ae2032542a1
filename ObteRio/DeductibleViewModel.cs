/*
 * Fills two picker lists from the session policy, one with its members and one with its policy
 * years, and preselects the first entry of each. Search sends the two selected ids to the
 * deductible web service. The page is marked busy and loses its back button during the call. Both
 * are restored before either the result popup or the error alert is shown.
 */
using System.Collections.Generic;
using System.Windows.Input;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ObteRio
{
    /// <summary>
    /// Deductible accumulators: pick a member of the policy and a policy year, then search shows
    /// the amounts applied and pending in a popup.
    /// </summary>
    public class DeductibleViewModel : BaseViewModel
    {
        public bool ImBeautiful { get; set; }
        public Policy Policy { get; private set; }
        public ContentPage Page { get; private set; }
        public List<StandarObjectList> Members { get; private set; } = new List<StandarObjectList>();
        public StandarObjectList MemberSelected { get; set; }
        public List<StandarObjectList> PolicyYear { get; private set; } = new List<StandarObjectList>();
        public StandarObjectList PolicyYearSelected { get; set; }
        public ICommand SearchCommand { get; private set; }

        public DeductibleViewModel(ContentPage page)
        {
            ImBeautiful = Session.ImBeautiful;
            this.Page = page;
            Policy = (Policy)Session.Content["policy"];

            // Each member's ObjectId is its ClientNumber, which is what Search later sends as
            // client_number; the ClientName is only for display.
            foreach (PolicyMember member in Policy.Members())
            {
                Members.Add(new StandarObjectList { ObjectId = member.ClientNumber, ObjectName = member.ClientName });
            }
            foreach (PolicyYear year in Policy.PolicyYear)
            {
                // ObjectId holds DateRangeVal, the value sent as policy_year; DateRange is the
                // text the picker shows.
                PolicyYear.Add(new StandarObjectList { ObjectId = year.DateRangeVal, ObjectName = year.DateRange });
            }
            // The first member and the first policy year are selected to start with.
            MemberSelected = Members.Count > 0 ? Members[0] : null;
            // With an empty list the selection stays null, and Search then sends a null value for
            // that key.
            PolicyYearSelected = PolicyYear.Count > 0 ? PolicyYear[0] : null;

            SearchCommand = new Command(async () => await Search());
        }

        async Task Search()
        {
            Page.IsBusy = true;
            NavigationPage.SetHasBackButton(Page, false);

            var arguments = new List<KeyValuePair<string, string>>();
            // The ?. sends null instead of throwing when nothing is selected; what the service
            // answers then is left to it.
            arguments.Add(new KeyValuePair<string, string>("client_number", MemberSelected?.ObjectId));
            arguments.Add(new KeyValuePair<string, string>("policy_year", PolicyYearSelected?.ObjectId));
            try
            {
                Deductible deductible = await WebService.InfomationDeductible(Session.Content["jwt"] as string, arguments);
                // The busy state and back button are restored before the popup is pushed, so the
                // page under the popup is usable again.
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
                await PageService.PushPopupAsync(new DeductiblePopup(deductible), true);
            }
            catch (WebserviceException ex)
            {
                // Only WebserviceException reaches this branch. It repeats the same restore as the
                // success path and shows the service's message.
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
                await PageService.DisplayAlert(_._("error_ocurred"), ex.Message, _._("accept"), null);
            }
        }
    }
}
