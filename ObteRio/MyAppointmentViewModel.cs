/*
 * Builds one framed card for each appointment passed in, tinted by status, whose button fetches
 * that consultation's detail and discharge note and opens them. It also starts a new consultation:
 * the user picks a patient from the session's policy, then three service lookups feed the
 * appointment form. Both flows use the session's "jwt" as the token. While the calls run, both
 * mark the page busy and hide its back button, and they restore both afterwards.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Xamarin.Essentials;


namespace ObteRio
{
	public class MyAppointmentViewModel : BaseViewModel
	{

		/// <summary>
		/// Copied from the session once at construction and not refreshed afterwards.
		/// </summary>
		public bool ImBeautiful { get; set; }

        public ContentPage Page { get; private set; }
		public GalbetraMember[] _galbetraMembers { get; private set; }
		/// <summary>
		/// Entry i of MembersList and entry i of MembersStacks come from the same input member, so
		/// the two lists stay the same length and in the same order.
		/// </summary>
		public List<GalbetraMember> MembersList { get; private set; }
		public List<View> MembersStacks { get; private set; }
		/// <summary>
		/// Shared across the layout loop, so after it finishes this holds the colour chosen for the
		/// last member.
		/// </summary>
		public Xamarin.Forms.Color color { get; private set; }
		public string MemberID { get; set; }
		public System.Windows.Input.ICommand RequestConsultCommand { get; private set; }

		/// <summary>
		/// galbetraMembers must not be null, since the layout loop enumerates it directly; an
		/// empty array yields empty MembersList and MembersStacks.
		/// </summary>
		public MyAppointmentViewModel(ContentPage Page, GalbetraMember[] galbetraMembers, string member_id)
		{
			ImBeautiful = this.Session.ImBeautiful;
            this.Page = Page;
			_galbetraMembers = galbetraMembers;
            MemberID = member_id;
			RequestConsultCommand = new Command(async () => await RequestConsult());
			// Runs in the constructor so that MembersList and MembersStacks are filled before the
			// page binds to them.
			MembersGalbetraLayout();
		}

		void MembersGalbetraLayout()
		{
			MembersList = new List<GalbetraMember>();
			MembersStacks = new List<View>();

			foreach (GalbetraMember member in _galbetraMembers)
			{
				// Reset on each pass so that a status outside 0, 1, 2, 3 and 8 shows black rather
				// than the previous member's colour.
				color = Color.Black;
				// Only these four fields are copied; every other field of the input member is left
				// at its default in the copy.
				var _member = new GalbetraMember()
				{
		   
					ConsultDateFormat = member.ConsultDateFormat,
					Status = member.Status,
					StatusText = member.StatusText,
					ConsultRequestId = member.ConsultRequestId,
				};

				// For example, Status 2 gives blue text, 0 and 1 share the same yellow, and a
				// status of 5 keeps the black set above.
				switch (_member.Status)
				{
					case (0):
						color = Color.FromHex("#ffd957");
						break;
					case (1):
						color = Color.FromHex("#ffd957");
						break;
					case (2):
						color = Color.Blue;
						break;
					case (3):
						color = Color.Green;
						break;
					case (8):
						color = Color.Red;
						break;
				}

				MembersList.Add(_member);

				var membersLayout = new StackLayout
				{
					Spacing = 0,
					Padding = new Thickness(0, 0, 0, 0),
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Children = {
						new StackLayout{
							 Orientation = StackOrientation.Horizontal,
							 VerticalOptions = LayoutOptions.FillAndExpand,
							 HorizontalOptions = LayoutOptions.FillAndExpand,
							 Children = {
								 new Image
                                    {
                                        Source = "calendar.png",
										WidthRequest = 20,
										HeightRequest = 20,
                                        Aspect = Aspect.Fill,
                                    },
								 new StackLayout
                                    {
                                        Padding = new Thickness(0, 1, 5, 1),
                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                        Children = {
													new Label
														{
															HorizontalOptions = LayoutOptions.FillAndExpand,
															Text = _._("general_consult"),
															TextColor = Color.FromHex("#032550"),
															FontSize = 14,
														},
														new Label {
															Text = _member.ConsultDateFormat,
															TextColor = Color.FromHex("#000000"),
															FontSize = 10,
									            		},
							                     },
                                    },
                                    new StackLayout
                                    {
                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                        VerticalOptions = LayoutOptions.FillAndExpand,
                                        Padding = new Thickness(5, 1, 0, 1),
                                        Children = {
												new Label {
													Text = _member.StatusText ,
													TextColor = color,
													FontSize = 14,
													VerticalOptions = LayoutOptions.CenterAndExpand,
												},
										}
                                    },   
							        new StackLayout
							        {
							            HorizontalOptions = LayoutOptions.EndAndExpand,
							            VerticalOptions = LayoutOptions.FillAndExpand,
							            Children = {
							                new Button{
												// _member is declared inside the loop, so each
												// button's lambda captures its own appointment and
												// passes that ConsultRequestId, as a string, to
												// ConsultDetail.
												VerticalOptions = LayoutOptions.CenterAndExpand,
							                    HorizontalOptions = LayoutOptions.CenterAndExpand,
							                    Text = _._("view_details"),
							                    Image = "next_detail.png",
							                    FontSize = 12,
							                    ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Right, 2),
												Command = new Command(async () => { await ConsultDetail(_member.ConsultRequestId.ToString());}),
							                    Style = Resource("SecondaryButton") as Style
											}
										}
									}
								}
							}
						}
				};

				// The frame, not the inner layout, is what MembersStacks holds for the page to
				// show.
				var MembersFrames = new Frame
	{
		OutlineColor = Color.Accent,
		VerticalOptions = LayoutOptions.Start,
		HorizontalOptions = LayoutOptions.FillAndExpand,
		Content = membersLayout
	};

				MembersStacks.Add(MembersFrames);
			}

		}
		/// <summary>
		/// Asks for the consultation detail with crId alone and for the discharge note with crId
		/// plus this view model's MemberID, then pushes GeneralConsultView with both results.
		/// </summary>
		public async Task ConsultDetail(string consultId)
		{

			Page.IsBusy = true;
			NavigationPage.SetHasBackButton(Page, false);

			var vars = new List<KeyValuePair<string, string>>();
			vars.Add(new KeyValuePair<string, string>("crId", consultId));

			var varsnotes = new List<KeyValuePair<string, string>>();
			varsnotes.Add(new KeyValuePair<string, string>("crId", consultId));
			varsnotes.Add(new KeyValuePair<string, string>("member_id", MemberID));


			try
			{
				// The calls run one after the other, so if the detail request throws, the note
				// request is never made and the catch shows the alert.
				GalbetraMember _consultDetail = await WebService.GetConsultDetailGalbetra(Session.Content["jwt"] as string, vars);
				GalbetraDischargeNote _consultNote = await WebService.GetDischargeNoteGalbetra(Session.Content["jwt"] as string, varsnotes);
				// Cleared before the push so the busy indicator is off while the new page opens;
				// it is cleared again below for the failure path.
				Page.IsBusy = false;

				  await PageService.PushAsync(new GeneralConsultView(_consultDetail,_consultNote));
				

			}
			catch (Exception e)
			{
				// The exception message is itself passed through _._ as a key, unlike
				// RequestConsult, which shows it as it is.
				await PageService.DisplayAlert(_._("error_ocurred"), _._(e.Message), _._("accept"), null);
			}

			Page.IsBusy = false;
			NavigationPage.SetHasBackButton(Page, true);

		}

		/// <summary>
		/// A new consultation: the member picks the patient, then the form opens with the
		/// service's countries and symptoms and the patient's last address.
		/// </summary>
		public async Task RequestConsult()
		{
			var members = (Session.Content["policy"] as Policy).Members();
			// The user chooses by display name, so the patient is matched by ClientName below; if
			// two members share a name, Find returns the first of them.
			var chosen = await PageService.DisplayActionSheet(_._("patient"), _._("cancel"), null, members.ConvertAll(m => m.ClientName).ToArray());
			var patient = members.Find(m => m.ClientName == chosen);
			// Returns before the page is marked busy when the chosen text matches no member, as
			// happens when the sheet is cancelled.
			if (patient == null)
				return;
			// The form tells the policyholder from the others by the translated relation.
			patient.SegmentCode = _._(patient.SegmentCode);

			Page.IsBusy = true;
			NavigationPage.SetHasBackButton(Page, false);
			var vars = new List<KeyValuePair<string, string>>();
			vars.Add(new KeyValuePair<string, string>("member_id", patient.ClientNumber));
			try
			{
				// These three requests run in sequence, and a WebserviceException from any of them
				// skips the form and shows the alert instead.
				var countries = await WebService.GetCountriesGalbetra(Session.Content["jwt"] as string);
				var symptoms = await WebService.GetSymptomsGalbetra(Session.Content["jwt"] as string);
				var place = await WebService.GetPlaceDetail(Session.Content["jwt"] as string, vars);
				var form = new AppointmentFormView();
				// The view model gets the form itself along with the lookups, and it is bound
				// before the push so the page opens already populated.
				form.BindingContext = new AppointmentFormViewModel(form, patient, countries, symptoms, place);
				await PageService.PushAsync(form);
			}
			catch (WebserviceException e)
			{
				await PageService.DisplayAlert(_._("error_ocurred"), e.Message, _._("accept"), null);
			}
			// Reached both after a successful push and after a handled service error.
			Page.IsBusy = false;
			NavigationPage.SetHasBackButton(Page, true);
		}
	}
}
