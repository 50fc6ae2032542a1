/*
 * Builds one ID card model for each member of the session's policy. The constructor picks front
 * and back images and text-visibility flags from the policy's company code. GenerateCardModel then
 * reads Policy.Integrantes, turns each entry into a PolicyMember and wraps it in a MemberIdCard
 * whose commands share or expand that member's card. The images and flags must be chosen before
 * the cards are generated, because every card copies them. Sharing downloads the card PDF with the
 * session's jwt and passes it to the platform share service with a position that grows per card.
 */
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.IO;
using System.Windows.Input;

namespace ObteRio
{
	public class IdCardViewModel : BaseViewModel
	{
		/// <summary>
		/// The card collection shown by the view. It is a plain List filled during construction, so
		/// items added later would raise no collection notifications.
		/// </summary>
		public IList<MemberIdCard> lstMembers { get; set; }
		public object SelectedItem { get; set; }
		public int age { get; set; }
		public ICommand FlipCommand { get; set; }
		public Policy Policy { get; private set; }
		public bool ImBeautiful { get; set; }
		/// <summary>
		/// Replaced with a new list each time GenerateCardModel runs, and holds the parsed members
		/// in the same order as lstMembers.
		/// </summary>
		public List<PolicyMember> MembersList { get; private set; }
		public ImageSource CardImgFront { get; private set; }
		public ImageSource CardImgBack { get; private set; }
		/// <summary>
		/// Set to true in the constructor and not changed anywhere in this class.
		/// </summary>
		public bool FlipCard { get; private set; }
		public bool IsVisibleTextVG { get; private set; }
		public bool IsVisibleTextVGS { get; private set; }
		public ContentPage Page { get; private set; }
		private Documents _documents;

		public IdCardViewModel(ContentPage Page)
		{
			ImBeautiful = Session.ImBeautiful;
			_documents = Session.Content["documents"] as Documents;
			this.Page = Page;
			lstMembers = new List<MemberIdCard>();
			Policy = (Policy)Session.Content["policy"];
			FlipCard = true;
			// Both flags start false, and every branch below sets them again, so exactly one ends
			// true.
			IsVisibleTextVG = false;
			IsVisibleTextVGS = false;
			// Uses the same company-code mapping as IdCardExpandViewModel. Change both together,
			// or the expanded card will differ from the list card.
			if (Policy.Compania == "847" || Policy.Compania == "263" || Policy.Compania == "630")
			{
				IsVisibleTextVG = true;
				IsVisibleTextVGS = false;
				// Lang must be non-null here because ToLower is called on it.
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

			// Runs after the images and flags are set, because each card copies CardImgFront,
			// CardImgBack and both flags.
			GenerateCardModel(MembersList);
		}

		private void GenerateCardModel(List<PolicyMember> members)
		{
			// The share position starts at 180 and grows by 400 per member: the first card gets
			// 180, the second 580, the third 980.
			var position = 180;
			MembersList = new List<PolicyMember>();
			// Each entry must be a RalsavoDictionary; keys read with as string become null when
			// their value is not a string.
			foreach (RalsavoDictionary<string, object> member in Policy.Integrantes)
			{
				// Declared inside the loop so each card's closure captures its own copy. If the
				// closures captured position directly, every card would see the value left after
				// the last iteration.
				var positionIpadShare = 0;
				// Each value read with as string becomes null when it is not a string. SegmentCode
				// is also passed through the _._ lookup.
				PolicyMember _member = new PolicyMember()
				{
					AgentNumber = member["agent_number"] as string,
					PolicyNumber = member["policy_number"] as string,
					ClientNumber = member["client_number"] as string,
					ClientName = member["client_name"] as string,
					Name = member["nombres"] as string,
					LastName = member["apellidos"] as string,
					SegmentCode = _._(member["segment_code"] as string),
					Gender = member["gender"] as string,
					BillStatus = member["bill_status"] as string,
					BirthDate = member["birth_date"] as string,
					EndDate = member["end_date"] as string,
					EffectiveDate = member["effective_date"] as string, 
					BeginDateFormated = member["begin_date_formated"] as string,
					EndDateFormated = member["end_date_formated"] as string,
					BirthDateFormated = member["birth_date_formated"] as string
				};
				MembersList.Add(_member);
				positionIpadShare = position;
				// Codes 212 and 741 get labelled Name, LastName, Plan and Deductible text; other
				// codes get ClientName and PlanDescription, matching the split in
				// IdCardExpandViewModel.
				if (Policy.Compania != "212" && Policy.Compania != "741" )
				{
					MemberIdCard idcard = new MemberIdCard()
					{
						ClientName = _member.ClientName,
						PolicyNumber = _member.PolicyNumber,
						PlanDescription = Policy.WebPlanDescription,
						IdCardImgFront = CardImgFront,
						IdCardImgBack = CardImgBack,
						IsVisibleTextVG = IsVisibleTextVG,
						IsVisibleTextVGS = IsVisibleTextVGS,
						ImBeautiful = ImBeautiful,
						ShareIdCard = new Command(async () =>
						{
							// _member is declared per iteration, so each card's commands act on
							// that card's own member.
							await GoToShareIdCard(_member, positionIpadShare);
						}),
						ExpandIdCard = new Command(async () =>
						{
							await GoExpandIdCard(_member);
						})
					};
					lstMembers.Add(idcard);
				}
				else
				{
					MemberIdCard idcard = new MemberIdCard()
					{
						Name = "Name: " + _member.Name,
						LastName = "Last Name: " + _member.LastName,
						PolicyNumber = "Policy Number: " + _member.PolicyNumber,
						Plan = "Plan: " + Policy.Plan,
						Deductible = "Deductible / Co-insurance Option: " + Policy.Option,
						IdCardImgFront = CardImgFront,
						IdCardImgBack = CardImgBack,
						IsVisibleTextVG = IsVisibleTextVG,
						IsVisibleTextVGS = IsVisibleTextVGS,
						ImBeautiful = ImBeautiful,
						ShareIdCard = new Command(async () =>
						{
							await GoToShareIdCard(_member, positionIpadShare);
						}),
						ExpandIdCard = new Command(async () =>
						{
							await GoExpandIdCard(_member);
						})
					};
					lstMembers.Add(idcard);
				}
				// Moves the next card's share position down by 400.
				position += 400;
			}
		}

		/// <summary>
		/// Opens IdCardExpandView for the tapped card's member through PageService.
		/// </summary>
		private async Task GoExpandIdCard(PolicyMember _member)
		{
			await PageService.PushAsync(new IdCardExpandView(_member));
		}

		/// <summary>
		/// Follows the same confirm, download and share flow as IdCardExpandViewModel, but uses the
		/// position captured for this card.
		/// </summary>
		private async Task GoToShareIdCard(PolicyMember _member, int positionIpadShare)
		{
			if (await PageService.DisplayAlert(_._("slow_operation_title"), _._("slow_operation_message"), _._("accept"), _._("cancel")))
			{
				// The busy state and the hidden back button are restored after the try/catch,
				// whether or not the download failed.
				Page.IsBusy = true;
				NavigationPage.SetHasBackButton(Page, false);
				try
				{
					Stream MemoryDocument = await WebService.Document(_documents.TarjetaCobertura.DirectDownload+"?insured="+_member.ClientNumber, Session.Content["jwt"] as string);

					// Hands the card's own position to the share service instead of a fixed value.
					DependencyService.Get<IShareable>().OpenShareFile(MemoryDocument, "DIGITAL_ID_CARD_RALSAVO.pdf", "application/pdf", positionIpadShare);
				}
				catch (Exception ex)
				{
					await PageService.DisplayAlert(_._("error_ocurred"), _._(ex.Message), _._("accept"), null);
				}
				Page.IsBusy = false;
				NavigationPage.SetHasBackButton(Page, true);
			}
		}


		/// <summary>
		/// Returns the images chosen in the constructor without changing FlipCard or any card.
		/// </summary>
		public ImageSource changeImageFront()
		{
			return CardImgFront;
		}

		public ImageSource changeImageBack()
		{
			return CardImgBack;
		}
	}
}
