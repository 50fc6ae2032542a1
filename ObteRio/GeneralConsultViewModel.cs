/*
 * Prepares everything a consult detail screen binds to, built once in the constructor from a
 * consult detail and its discharge note. Labels come from the _._ lookup with a colon appended,
 * and raw fields are copied or turned into text. The status decides the color, and the presence of
 * a link decides which elements show. One command opens the virtual room link in the browser. The
 * other downloads the discharge note with the session token and hands it to the platform share
 * service.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace ObteRio
{
	public class GeneralConsultViewModel : BaseViewModel
	{
		/// <summary>
		/// This is copied from Session when the model is built, so later changes to Session are not
		/// seen.
		/// </summary>
		public bool ImBeautiful { get; set; }
		public ContentPage Page { get; private set; }

		public GalbetraMember _galbetraConsultDetail { get; private set; }

		public string ConsultDate { get; private set; }
		public string Status { get; private set; }
		public string LabelVirtualRoomLink { get; private set; }
		public string LabelVirtualRoomId { get; private set; }
		public string LabelVirtualRoomPassword { get; private set; }
		public string LabelAVPreferenceName { get; private set; }
		public string LabelProviderFirstName { get; private set; }
		public string LabelProviderLastName { get; private set; }
		public string LabelConsultReason { get; private set; }
		public string LabelSymptoms { get; private set; }
		public string LabelKnownAllergies { get; private set; }
		public string LabelPriorMedicalConditions { get; private set; }
		public string LabelCurrentMedications { get; private set; }
		public string LabelDiagnosticCode { get; private set; }
		public string LabelEncounterNote { get; private set; }
		public string VirtualRoomLink { get; private set; }
		public string VirtualRoomId { get; private set; }
		public string VirtualRoomPassword { get; private set; }
		public string AVPreference { get; private set; }
		public string AVPreferenceName { get; private set; }
		public string ProviderFirstName { get; private set; }
		public string ProviderLastName { get; private set; }
		public string MedicalSchool { get; private set; }
		public string Residency { get; private set; }
		public string Fellowship { get; private set; }
		public string HasRejections { get; private set; }
		public string DiagnosticCode { get; private set; }
		public string EncounterNote { get; private set; }
		public string ConsultReason { get; private set; }
		public string Symptoms { get; private set; }
		public string KnownAllergies { get; private set; }
		public string MedicalHistory { get; private set; }
		public string CurrentRx { get; private set; }
		public string FamilyHistory { get; private set; }
		public string PriorMedicalConditions { get; private set; }
		public string DischargeNoteUrl { get; private set; }

		/// <summary>
		/// Set from the consult status below. Statuses without a color keep the struct default.
		/// </summary>
		public Color _Color { get; private set; }

		/// <summary>
		/// These flags are set once in the constructor from the discharge note URL and the room
		/// link.
		/// </summary>
		public bool isVisibleAttachment { get; private set; } = false;
		public bool isVisibleLink { get; private set; } = false;
		public bool isVisiblelabel { get; private set; } = false;
		public ICommand GoToDischargeNoteCommand { get; private set; }
		public ICommand GoToVirtualRoomCommand { get; private set; }

		/// <summary>
		/// Both the consult detail and the discharge note are dereferenced without checks, so
		/// neither may be null. Only the intake data inside the detail is allowed to be missing.
		/// </summary>
		public GeneralConsultViewModel(ContentPage Page, GalbetraMember galbetraConsultDetail, GalbetraDischargeNote galbetraDischargeNote)
		{
			this.ImBeautiful = Session.ImBeautiful;
			this.Page = Page;

			// Each label is the localized text for its key plus a colon; for example, room_link
			// gives its translation followed by a colon.
			this.LabelVirtualRoomLink = _._("room_link") + ":";
			this.LabelVirtualRoomId = _._("room_id") + ":";
			this.LabelVirtualRoomPassword = _._("room_password") + ":";
			this.LabelAVPreferenceName = _._("audio_video_preference") + ":";
			this.LabelProviderFirstName = _._("name") + ":";
			this.LabelProviderLastName = _._("last_name") + ":";
			this.LabelConsultReason = _._("consult_reason") + ":";
			this.LabelSymptoms = _._("symptoms") + ":";
			this.LabelKnownAllergies = _._("known_allergies") + ":";
			this.LabelPriorMedicalConditions = _._("prior_medical_conditions") + ":";
			this.LabelCurrentMedications = _._("current_medications") + ":";
			this.LabelDiagnosticCode = _._("diagnostic_code") + ":";
			this.LabelEncounterNote = _._("encounter_note") + ":";

			this.VirtualRoomLink = galbetraConsultDetail.VwrLink;
			this.VirtualRoomId = galbetraConsultDetail.VwrId.ToString();
			this.VirtualRoomPassword = galbetraConsultDetail.VwrIdPassword.ToString();

			// Codes "0" to "3" map to fixed English names. Any other value, or null, leaves
			// AVPreferenceName null.
			if (galbetraConsultDetail.AudioVideoPreference == "0")
			{ this.AVPreferenceName = "No preference"; }
			if (galbetraConsultDetail.AudioVideoPreference == "1")
			{ this.AVPreferenceName = "First available"; }
			if (galbetraConsultDetail.AudioVideoPreference == "2")
			{ this.AVPreferenceName = "Audio"; }
			if (galbetraConsultDetail.AudioVideoPreference == "3")
			{ this.AVPreferenceName = "Video"; }

			// AVPreference receives the readable name, not the raw code.
			this.AVPreference = AVPreferenceName;
			this.ProviderFirstName = galbetraConsultDetail.ProviderFirstName;
			this.ProviderLastName = galbetraConsultDetail.ProviderLastName;
			this.MedicalSchool = galbetraConsultDetail.MedicalSchool;
			this.Residency = galbetraConsultDetail.Residency;
			this.Fellowship = galbetraConsultDetail.Fellowship;
			this.HasRejections = galbetraConsultDetail.HasRejection.ToString();


			// A consult without intake data leaves these fields empty.
			this.ConsultReason = galbetraConsultDetail.MemIntakeData?.ConsultReason;
			// Only the first symptom is shown; with no symptoms the field stays empty.
			this.Symptoms = galbetraConsultDetail.MemIntakeData?.Symptoms?.FirstOrDefault();
			this.KnownAllergies = galbetraConsultDetail.MemIntakeData?.KnownAllergies;
			this.MedicalHistory = galbetraConsultDetail.MemIntakeData?.MedicalHistory;
			this.CurrentRx = galbetraConsultDetail.MemIntakeData?.CurrentRx;
			this.FamilyHistory = galbetraConsultDetail.MemIntakeData?.FamilyHistory;

			this.ConsultDate = galbetraConsultDetail.ConsultDateFormat;
			this.Status = galbetraConsultDetail.StatusText;

			this.DiagnosticCode = galbetraDischargeNote.DiagnosticCodes;
			// String concatenation treats null as empty, so if both SOAP parts are null the note
			// is only a line break.
			this.EncounterNote = galbetraDischargeNote.SOAPNoteSubjective + "\r\n" + galbetraDischargeNote.SOAPNoteObjective;
			this.DischargeNoteUrl = galbetraDischargeNote.DischargeNoteUrl;

			// A null or empty URL means there is no discharge note to attach.
			if (!string.IsNullOrEmpty(this.DischargeNoteUrl))
				this.isVisibleAttachment = true;

			// Exactly one of the link and the label is visible: a room link shows the link, and
			// otherwise the label shows.
			if (!string.IsNullOrEmpty(this.VirtualRoomLink))
			{
				this.isVisibleLink = true; this.isVisiblelabel = false;

			}
			else { this.isVisibleLink = false; this.isVisiblelabel = true; }

			GoToVirtualRoomCommand = new Command(GoToVirtualRoom);
			// The async lambda lets the command start ShowDocument, but the command itself does
			// not wait for it to finish.
			GoToDischargeNoteCommand = new Command(async () => await ShowDocument());



			// Statuses 0 and 1 get yellow, 2 gets blue, 3 gets green and 8 gets red. Statuses 4 to
			// 7, and any other value, leave the color unchanged.
			switch (galbetraConsultDetail.Status)
			{
				case 0:
					this._Color = Color.FromHex("#ffd957");
					break;
				case 1:
					this._Color = Color.FromHex("#ffd957");
					break;
				case 2:
					this._Color = Color.Blue;
					break;
				case 3:
					this._Color = Color.Green;
					break;
				case 4:
					break;
				case 5:
					break;
				case 6:
					break;
				case 7:
					break;
				case 8:
					this._Color = Color.Red;
					break;
			}

		}

		public void GoToVirtualRoom()
		{
			// The task from OpenAsync is not awaited, so this method returns as soon as the launch
			// starts.
			Browser.OpenAsync(this.VirtualRoomLink);
		}

		public async Task ShowDocument()
		{
			// The download can be slow, so it runs only after the user accepts the confirmation.
			// Cancelling does nothing.
			if (await this.PageService.DisplayAlert(
					_._("slow_operation_title"),
					_._("slow_operation_message"),
					_._("accept"), _._("cancel")))
			{
				// The busy indicator and the hidden back button keep the page in place while the
				// document downloads. Both are restored after the attempt.
				this.Page.IsBusy = true;
				NavigationPage.SetHasBackButton(this.Page, false);

				try
				{
					// The JWT is read from the session content, and a non-string entry becomes
					// null through the as cast.
					var DnStream = await this.WebService.DocumentGalbeTra(Session.Content["jwt"] as string, this.DischargeNoteUrl);
					// The returned stream goes to the platform share service under a fixed file
					// name with the PDF MIME type.
					DependencyService.Get<IShareable>().OpenShareIntent(DnStream, "DischargeNote.pdf", "application/pdf");
				}
				catch (WebserviceException e)
				{
					// The exception message is itself used as a localization key for the error
					// alert.
					await this.PageService.DisplayAlert(_._("error_ocurred"), _._(e.Message), _._("accept"), null);
				}
				this.Page.IsBusy = false;
				NavigationPage.SetHasBackButton(this.Page, true);
			}
		}
	}
}
