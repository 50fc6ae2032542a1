using System;
using System.Linq;
using ModernHttpClient;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
    [XamlCompilation(XamlCompilationOptions.Skip)]
    public partial class PolicyTravelView : ContentPage
    {
        public PolicyTravelView()
        {
            InitializeComponent();
            // Only the "proceed" reply from PolicyTravelView_popup opens the next page. Any other
            // string, cancel included, leaves this page as it is.
            MessagingCenter.Subscribe<PolicyTravelView_popup, string>(this, "ProceedOrCancel", async (sender, arg) =>
            {
                if (arg == "proceed")
                {
                    var temp = loadPage();

                    await Navigation.PushModalAsync(temp);
                }
            });
            if (App.ANDROID_VERSION)
            {
                // Set only when App.ANDROID_VERSION is true. Other platforms keep the margin given
                // in markup.
                inboxFrame.Margin = new Thickness(12, 16, 0, 0);
            }
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
        }
        /// <summary>
        /// Reads the static PolicyTravelViewModelFiller.POLICY_TYPE at call time. A type matching
        /// no branch still gets the personal questions page.
        /// </summary>
        private ContentPage loadPage()
        {
            if (PolicyTravelViewModelFiller.POLICY_TYPE == PolicyType.travel_visitor)
            {
                return new PolicyTravel_PersonalQuestionsView();
            }
            else if (PolicyTravelViewModelFiller.POLICY_TYPE == PolicyType.travel_international_student)
            {
                return new PolicyTravel_PersonalQuestionsView();
            }
            else if (PolicyTravelViewModelFiller.POLICY_TYPE == PolicyType.travel_domestic)
            {
                return new PolicyTravel_PersonalQuestionsView();
            }
            else if (PolicyTravelViewModelFiller.POLICY_TYPE == PolicyType.travel_private)
            {
                return new PolicyTravel_PersonalQuestionsView();
            }

            return new PolicyTravel_PersonalQuestionsView();
        }

    }
}
