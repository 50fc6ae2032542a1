/*
 * Reads the documents and policy from the session and builds one MemberIdCard per policy member.
 * Every card shares the same front and back images and gets its own share and expand commands.
 * Share asks for confirmation, downloads the USA convenience card PDF for that member and hands it
 * to the platform's IShareable. While it runs, the page is busy and has no back button.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ObteRio
{
	/// <summary>
	/// View model for the USA convenience cards: one MemberIdCard per policy member, with the
	/// member's ID, group, birth date, gender and effective date on the front and the policy number
	/// on the back.
	/// </summary>
	public class IdCardUSViewModel : BaseViewModel
	{
		public IList<MemberIdCard> lstMembersUS { get; set; }
		public object SelectedItem { get; set; }
		public Policy Policy { get; private set; }
		public bool ImBeautiful { get; set; }
		public ImageSource CardImgFront { get; private set; }
		public ImageSource CardImgBack { get; private set; }
		public ContentPage Page { get; private set; }
		private Documents _documents;

		public IdCardUSViewModel(ContentPage Page)
		{
			ImBeautiful = Session.ImBeautiful;
			_documents = Session.Content["documents"] as Documents;
			this.Page = Page;
			Policy = (Policy)Session.Content["policy"];
			CardImgFront = ImageSource.FromResource("ObteRio.Resources.Images.IdCard.IDCards_front_USA.png");
			CardImgBack = ImageSource.FromResource("ObteRio.Resources.Images.IdCard.IDCards_back_USA.png");
			lstMembersUS = new List<MemberIdCard>();
			// Share positions grow by 400 per card from 180, as on the virtual cards.
			var position = 180;
			foreach (PolicyMember member in Policy.Members())
			{
				// Copied into a per-iteration local so each card's share command keeps its own
				// value. With three members the commands get 180, 580 and 980, while position
				// keeps rising.
				var positionIpadShare = position;
				// Group is the same policy-level id on every card; the other front fields come
				// from the member.
				lstMembersUS.Add(new MemberIdCard()
				{
					ClientName = member.ClientName,
					MemberID = member.IdClientAetna,
					Group = Policy.IdPolicyAetna,
					DateBirth = member.BirthDateFormated,
					Gender = member.Gender,
					Effective = member.BeginDateFormated,
					PolicyNumber = member.PolicyNumber,
					IdCardImgFront = CardImgFront,
					IdCardImgBack = CardImgBack,
					ImBeautiful = ImBeautiful,
					IsVisibleText = true,
					IsBackVisibleText = true,
					ShareIdCard = new Command(async () => await GoToShareIdCard(member, positionIpadShare)),
					ExpandIdCard = new Command(async () => await PageService.PushAsync(new IdCardExpandView(member)))
				});
				position += 400;
			}
		}

		private async Task GoToShareIdCard(PolicyMember _member, int positionIpadShare)
		{
			// Cancelling the alert returns without touching the page or downloading anything.
			if (await PageService.DisplayAlert(_._("slow_operation_title"), _._("slow_operation_message"), _._("accept"), _._("cancel")))
			{
				Page.IsBusy = true;
				NavigationPage.SetHasBackButton(Page, false);
				try
				{
					// The member is chosen by appending ?insured= and the member's ClientNumber to
					// the document's download link.
					Stream MemoryDocument = await WebService.Document(_documents.TarjetaUSAConvenience.DirectDownload + "?insured=" + _member.ClientNumber, Session.Content["jwt"] as string);
					DependencyService.Get<IShareable>().OpenShareFile(MemoryDocument, "USA_CONVENIENCE_ID_CARD_RALSAVO.pdf", "application/pdf", positionIpadShare);
				}
				catch (Exception ex)
				{
					// The exception message is passed through the translator, so it is treated as
					// a translation key.
					await PageService.DisplayAlert(_._("error_ocurred"), _._(ex.Message), _._("accept"), null);
				}
				// The catch takes every Exception, so the busy state and back button are restored
				// after both success and failure.
				Page.IsBusy = false;
				NavigationPage.SetHasBackButton(Page, true);
			}
		}

		/// <summary>
		/// Both change methods return the shared images as set in the constructor.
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
