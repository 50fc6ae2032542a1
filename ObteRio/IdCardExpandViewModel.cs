/*
 * Backs one enlarged ID card for a single policy member. The constructor reads the policy and
 * documents from Session.Content, fills text fields in one of two layouts chosen by company code,
 * and picks front and back card images. Imagen starts on the front image, and FlipIdCard swaps it
 * with the back, raising change notifications for Imagen and FlipCard. SharedIdCard downloads the
 * member's card as a PDF and hands it to the platform share service. Session must already hold
 * "policy" and "documents" before construction, and "jwt" before sharing.
 */
using System;
using Xamarin.Forms;
using System.Threading.Tasks;
using System.Windows.Input;
using System.IO;

namespace ObteRio
{
	public class IdCardExpandViewModel : BaseViewModel
	{
		public bool ImBeautiful { get; set; }
		public ICommand SharedIdCard { get; private set; }
		public ICommand FlipIdCard { get; private set; }
		public ImageSource Imagen { get; private set; }
		/// <summary>
		/// True while Imagen shows the front image; only GoToFlipIdCard changes it after
		/// construction.
		/// </summary>
		public bool FlipCard { get; private set; }
		public Policy Policy { get; private set; }
		/// <summary>
		/// Supplies the download address used when sharing; it is null if the session entry is not
		/// a Documents.
		/// </summary>
		private Documents _documents;
		public ImageSource CardImgFront { get; private set; }
		public ImageSource CardImgBack { get; private set; }
		public string ClientName { get; set; }
		public string Name { get; set; }
		public string LastName { get; set; }
		public string Plan { get; set; }
		public string Deductible { get; set; }
		public string PolicyNumber { get; set; }
		public string PlanDescription { get; set; }
		public int LabelSize { get; set; }
		public bool IsVisibleTextVG { get; private set; }
		public bool IsVisibleTextVGS { get; private set; }
		public ContentPage Page { get; private set; }

		public IdCardExpandViewModel(ContentPage Page, PolicyMember member)
		{
			ImBeautiful = Session.ImBeautiful;
			// A direct cast, so construction fails if the entry is not a Policy; the documents
			// entry below uses as and yields null instead.
			Policy = (Policy)Session.Content["policy"];
			_documents = Session.Content["documents"] as Documents;
			FlipCard = true;
			// Codes 212 and 741 get separate Name, LastName, Plan and Deductible fields with label
			// text in front. Every other code gets ClientName and PlanDescription without labels.
			// The same two codes select the alternate images below, so the text layout and the
			// images stay matched.
			if (Policy.Compania != "212" && Policy.Compania != "741")
			{
				ClientName = member.ClientName;
				PolicyNumber = member.PolicyNumber;
				PlanDescription = Policy.WebPlanDescription;
			}
			else
			{
				Name = "Name: " + member.Name;
				LastName = "Last Name: " + member.LastName;
				PolicyNumber = "Policy Number: " + member.PolicyNumber;
				Plan = "Plan: " + Policy.Plan;
				Deductible = "Deductible / Co-insurance Option: " + Policy.Option;
			}
			if(Device.Idiom == TargetIdiom.Phone){
				LabelSize = 10;
			}
			else{
				LabelSize = 20;
			}
			// Codes 847, 263 and 630 end with the same images as the default branch. The language
			// check matters only in those two branches, and Lang must be non-null there because
			// ToLower is called on it.
			if (Policy.Compania == "847" || Policy.Compania == "263" || Policy.Compania == "630")
			{
				// In each branch exactly one of the two visibility flags ends true.
				IsVisibleTextVG = true;
				IsVisibleTextVGS = false;
				if (Policy.Lang.ToLower() != "pt")
				{
					CardImgFront = ImageSource.FromResource("ObteRio.Resources.Images.IdCard.IDCards_front_VG.png");
					CardImgBack = ImageSource.FromResource("ObteRio.Resources.Images.IdCard.IDCards_back_VG.png");
				}
				else
				{
					CardImgFront = ImageSource.FromResource("ObteRio.Resources.Images.IdCard.IDCards_front_VG_pt.png");
					CardImgBack = ImageSource.FromResource("ObteRio.Resources.Images.IdCard.IDCards_back_VG_pt.png");
				}
				
			}
			else if (Policy.Compania == "212" || Policy.Compania == "741")
			{
				IsVisibleTextVG = false;
				IsVisibleTextVGS = true;
				CardImgFront = ImageSource.FromResource("ObteRio.Resources.Images.IdCard.IDCards_front_VGS.png");
				CardImgBack = ImageSource.FromResource("ObteRio.Resources.Images.IdCard.IDCards_back_VGS.png");
			}
			else if (Policy.Compania == "911")
			{
				IsVisibleTextVG = true;
				IsVisibleTextVGS = false;
				CardImgFront = ImageSource.FromResource("ObteRio.Resources.Images.IdCard.IDCards_front_LATINA.png");
				CardImgBack = ImageSource.FromResource("ObteRio.Resources.Images.IdCard.IDCards_back_LATINA.png");
			}
			else if (Policy.Compania == "124")
			{
				IsVisibleTextVG = true;
				IsVisibleTextVGS = false;
				CardImgFront = ImageSource.FromResource("ObteRio.Resources.Images.IdCard.IDCards_front_Canada.png");
				CardImgBack = ImageSource.FromResource("ObteRio.Resources.Images.IdCard.IDCards_back_Canada.png");
			}
			else
			{
				IsVisibleTextVG = true;
				IsVisibleTextVGS = false;
				if (Policy.Lang.ToLower() != "pt")
				{
					CardImgFront = ImageSource.FromResource("ObteRio.Resources.Images.IdCard.IDCards_front_VG.png");
					CardImgBack = ImageSource.FromResource("ObteRio.Resources.Images.IdCard.IDCards_back_VG.png");
				}
				else
				{
					CardImgFront = ImageSource.FromResource("ObteRio.Resources.Images.IdCard.IDCards_front_VG_pt.png");
					CardImgBack = ImageSource.FromResource("ObteRio.Resources.Images.IdCard.IDCards_back_VG_pt.png");
				}
			}
			// The card opens front side up, matching FlipCard = true above.
			Imagen = CardImgFront;
			// The lambda captures member, so sharing uses the member passed to the constructor.
			SharedIdCard = new Command(async () =>
			{
				await GoToShareIdCard(member);
			});

			FlipIdCard = new Command(GoToFlipIdCard);
			// Page is assigned after the commands are built, but the commands read it only when
			// they run.
			this.Page = Page;
		}

		private async Task GoToShareIdCard(PolicyMember _member)
		{
			// Nothing happens if the user cancels the confirmation.
			if (await PageService.DisplayAlert(_._("slow_operation_title"), _._("slow_operation_message"), _._("accept"), _._("cancel")))
			{
				// The busy state and the hidden back button keep the user on the page during the
				// download. Both are restored after the try/catch, whether or not the download
				// failed.
				Page.IsBusy = true;
				NavigationPage.SetHasBackButton(Page, false);
				try
				{
					// The URL is the coverage card's download address plus ?insured= and the
					// member's client number; client number 55 gives ...?insured=55. The jwt
					// session entry is sent as the token.
					Stream MemoryDocument = await WebService.Document(_documents.TarjetaCobertura.DirectDownload+"?insured="+_member.ClientNumber, Session.Content["jwt"] as string);

					// Passes a fixed position argument of 120, whereas IdCardViewModel passes each
					// card's own offset.
					DependencyService.Get<IShareable>().OpenShareFile(MemoryDocument, "DIGITAL_ID_CARD_RALSAVO.pdf", "application/pdf", 120);
				}
				catch (Exception ex)
				{
					// The exception message goes through the _._ lookup before it is shown.
					await PageService.DisplayAlert(_._("error_ocurred"), _._(ex.Message), _._("accept"), null);
				}
				Page.IsBusy = false;
				NavigationPage.SetHasBackButton(Page, true);
			}
		}	

		/// <summary>
		/// Both properties must be raised by hand, because they are auto-properties with private
		/// setters that do not notify on their own.
		/// </summary>
		private void GoToFlipIdCard()
		{
			if (FlipCard)
			{
				Imagen = CardImgBack;
				FlipCard = false;
				OnPropertyChanged("Imagen");
				OnPropertyChanged("FlipCard");
			}
			else
			{
				Imagen = CardImgFront;
				FlipCard = true;
				OnPropertyChanged("Imagen");
				OnPropertyChanged("FlipCard");
			}
		}
	}

}
