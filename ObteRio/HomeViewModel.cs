/*
 * Builds the home tab's menu as a list of tappable Frame cards from the session policy. Some cards
 * depend on the policy's Compania value or on the session's pre-renewal data. A tap runs the
 * card's Func<Task>, which switches tab, pushes a page, or first loads data from WebService and
 * then pushes the page. In the loading cases a WebserviceException shows an alert instead. The
 * constructor builds the list once, and esperaAsync rebuilds it and raises PropertyChanged so the
 * bound view swaps in the new cards.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ObteRio
{
    /// <summary>
    /// The home tab: one card per area of the app, each with its title and description, that
    /// opens the area's page when tapped.
    /// </summary>
    public class HomeViewModel : BaseViewModel
    {
        /// <summary>
        /// Kept so the policy card can switch to an existing tab instead of pushing a page.
        /// </summary>
        private TabbedPage _tabbedPage;

        public bool ImBeautiful { get; set; }
        public Policy Policy { get; private set; }
        public List<View> MenuItems { get; private set; }

        public HomeViewModel(TabbedPage tabs, HomeView homeView)
        {
            _tabbedPage = tabs;
            ImBeautiful = Session.ImBeautiful;
            // Read once: a later esperaAsync rebuild reuses this Policy, while the pre-renewal
            // entry inside Menu is read from the session on every rebuild.
            Policy = (Policy)Session.Content["policy"];
            MenuItems = Menu();
        }

        /// <summary>
        /// Lets the tab finish appearing, then lays the menu out again for the current session.
        /// </summary>
        public async Task esperaAsync()
        {
            await Task.Delay(100);
            MenuItems = Menu();
            // MenuItems is an auto-property that raises nothing itself, so the view only sees the
            // rebuilt list through this call.
            OnPropertyChanged(nameof(MenuItems));
        }

        private List<View> Menu()
        {
            var menu = new List<View>();
            // A null policy gives an empty menu, which avoids reading Policy.Compania below; the
            // tab then shows no cards.
            if (Policy == null)
            {
                return menu;
            }
            menu.Add(Entry("dashboard_my_policy_title", "dashboard_my_policy", "heading__policy.png", ShowPolicyTab));
            menu.Add(Entry("dashboard_my_plan_title", "dashboard_my_plan", "heading__lista_ok.png", () => PageService.PushAsync(new PlanView())));
            menu.Add(Entry("dashboard_my_documents_title", "dashboard_my_documents", "heading__lista_ok.png", ShowDocuments));
            menu.Add(Entry("title_eob", "view_eob_claim", "heading__eob.png", () => PageService.PushAsync(new EobView())));
            menu.Add(Entry("dashboard_identify_inside_usa_title", "dashboard_identify_inside_usa", "heading__identifyusa.png", () => PageService.PushAsync(new IdentifyUsaView())));
            if (Policy.Compania == "715") menu.Add(Entry("dashboard_my_extend_title", "dashboard_my_extend", "heading__renovar.png", () => PageService.PushAsync(new ExtendView())));
            menu.Add(Entry("dashboard_my_claim_title", "dashboard_my_claim", "heading__reclamaciones.png", () => PageService.PushAsync(new ClaimView())));
            menu.Add(Entry("dashboard_my_billing_title", "dashboard_my_billing", "heading__facturacion.png", () => PageService.PushAsync(new BillingView())));
            menu.Add(Entry("dashboard_my_premium_title", "dashboard_my_premium", "heading__prima.png", () => PageService.PushAsync(new PremiumView())));
            // The pattern match skips the card when the session value is null or not a PreRenewal.
            // The matched renewal is captured by the lambda, so the tap uses the object seen when
            // the menu was built.
            if (Session.Content["pre_renovaciones"] is PreRenewal renewal && renewal.RenewalInformationViewVisible)
            {
                menu.Add(Entry("dashboard_renewal_information_title", "dashboard_renewal_information", "heading__policy.png", () => PageService.PushAsync(new RenewalView(renewal))));
            }
            // The cast runs inside the lambda, so the provider search is read from the session at
            // tap time, not when the menu is built.
            menu.Add(Entry("dashboard_provider_search_title", "dashboard_provider_search", "heading__provider_search.png", () => PageService.PushAsync(new ProviderSearchView((ProviderSearch)Session.Content["searchProvider"]))));
            menu.Add(Entry("dashboard_network_provider_search_title", "dashboard_network_provider_search", "heading__provider_search.png", OpenNetworkProviders));
            menu.Add(Entry("dashboard_pharmacy_locator_title", "dashboard_pharmacy_locator", "heading__pharmacy.png", () => PageService.PushAsync(new UnderConstructionView())));
            menu.Add(Entry("dashboard_my_medical_cases_title", "dashboard_my_medical_cases", "heading__medical_cases.png", OpenMedicalCases));
            menu.Add(Entry("telemedicine", "view_consults", "heading__telemedicine.png", OpenAppointments));
            menu.Add(Entry("dashboard_my_agent_title", "dashboard_my_agent", "heading__agente.png", () => PageService.PushAsync(new AgentView())));
            // The (Page) cast gives both branches of the conditional a common type.
            menu.Add(Entry("dashboard_contact_title", "dashboard_contact", "heading__ralsavo.png", () => PageService.PushAsync(Policy.Compania == "715" ? (Page)new ContactTravelView() : new ContactView())));
            menu.Add(Entry("dashboard_my_profile_title", "dashboard_my_profile", "heading__perfil.png", () => PageService.PushAsync(new ProfileView())));
            return menu;
        }

        /// <summary>
        /// The policy has its own tab, the third.
        /// </summary>
        private Task ShowPolicyTab()
        {
            // Children[2] is the third child; a TabbedPage with fewer than three children throws
            // here.
            _tabbedPage.CurrentPage = _tabbedPage.Children[2];
            // No await is needed, so a completed task lets this fit the Func<Task> that Entry
            // takes.
            return Task.CompletedTask;
        }

        /// <summary>
        /// The network search offers the network's own countries, types and specialties.
        /// </summary>
        private async Task OpenNetworkProviders()
        {
            try
            {
                // The network search is requested in the app's current language.
                ProviderSearch networkSearch = await WebService.ProviderSearchNetwork(Session.Content["jwt"] as string, LanguageService.Current);
                await PageService.PushAsync(new NetworkProviderSearchView(networkSearch));
            }
            catch (WebserviceException ex)
            {
                await PageService.DisplayAlert(_._("error_ocurred"), ex.Message, _._("accept"), null);
            }
        }

        /// <summary>
        /// The medical cases page needs the statuses and providers of the policy's cases.
        /// </summary>
        private async Task OpenMedicalCases()
        {
            try
            {
                MedicalCases medicalCases = await WebService.GetMedicalCases(Session.Content["jwt"] as string);
                await PageService.PushAsync(new MyMedicalCasesView(medicalCases));
            }
            catch (WebserviceException ex)
            {
                await PageService.DisplayAlert(_._("error_ocurred"), ex.Message, _._("accept"), null);
            }
        }

        /// <summary>
        /// The telemedicine consults of the member the service knows the policy by.
        /// </summary>
        private async Task OpenAppointments()
        {
            try
            {
                // The two calls run in order. The member id is fetched first and is sent as
                // member_id. The same id then goes to the appointments page. If the first call
                // fails, the second is never made.
                string memberId = await WebService.GetMemberReferenceGalbetra(Session.Content["jwt"] as string);
                var vars = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("member_id", memberId) };
                GalbetraMember[] consults = await WebService.GetConsultMemberGalbetra(Session.Content["jwt"] as string, vars);
                await PageService.PushAsync(new MyAppointmentView(consults, memberId));
            }
            catch (WebserviceException ex)
            {
                await PageService.DisplayAlert(_._("error_ocurred"), ex.Message, _._("accept"), null);
            }
        }

        /// <summary>
        /// My documents shows the documents the policy may see, so their validation is loaded
        /// first.
        /// </summary>
        private async Task ShowDocuments()
        {
            try
            {
                // The validation is loaded before the page is created because DocumentsView's
                // constructor hands it straight to its view model.
                DocumentValidation validation = await WebService.GetValidationDocument(Session.Content["jwt"] as string);
                await PageService.PushAsync(new DocumentsView(validation));
            }
            catch (WebserviceException e)
            {
                await PageService.DisplayAlert(_._("error_ocurred"), e.Message, _._("accept"));
            }
        }

        /// <summary>
        /// Builds one card: the image, then the title and description, both translated through _._
        /// at build time, so a rebuild picks up the current language. The styles are looked up by
        /// key through Resource.
        /// </summary>
        private View Entry(string titleKey, string descriptionKey, string icon, Func<Task> open)
        {
            var entry = new Frame
            {
                Style = (Style)Resource("DashboardFrameStyle"),
                Margin = new Thickness(0, 0, 0, 15),
                Content = new StackLayout
                {
                    Children =
                    {
                        new Image { Source = icon, HeightRequest = 50, Aspect = Aspect.AspectFit },
                        new Label { Text = _._(titleKey), Style = (Style)Resource("DashboardTitleLabelStyle"), HorizontalOptions = LayoutOptions.Center },
                        new Label { Text = _._(descriptionKey), Style = (Style)Resource("DashboardDescriptionLabelStyle"), HorizontalOptions = LayoutOptions.Center }
                    }
                }
            };
            // Each tap runs open inside an async lambda. Only the WebserviceException handling
            // inside the open methods is done for it.
            entry.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(async () => await open()) });
            return entry;
        }
    }
}
