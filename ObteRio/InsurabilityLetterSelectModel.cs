/*
 * Backs the insurability letter popup. The member names and three language choices feed its
 * pickers. Each selection setter re-evaluates CanComment, which raises its change and makes the
 * accept command re-query whether it can run. Download finds the member by name, builds the letter
 * URL with insured and lang, shares the PDF and closes the popup. On any error it shows an alert
 * and the popup stays open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace ObteRio
{
    /// <summary>
    /// The insurability letter of one member of the policy, in the language picked: accept
    /// downloads it and shares it, cancel closes the popup. Accept stays disabled until both are
    /// picked.
    /// </summary>
    public class InsurabilityLetterSelectModel : BaseViewModel
    {
        private string _selectedMember;
        private StandarObjectList _languageSelected;
        private bool _canComment;
        private List<PolicyMember> _members;
        private Documents _documents;
        public bool IsRunning { get; private set; }
        public string SelectOption { get; private set; }
        public List<string> MemberItems { get; private set; }
        public List<StandarObjectList> LanguageDocument { get; private set; }
        /// <summary>
        /// Every change of member, including back to null, re-runs the check that enables or
        /// disables accept.
        /// </summary>
        public string SelectedMember { get { return _selectedMember; } set { _selectedMember = value; CheckCanComment(); } }
        public StandarObjectList LanguageSelected { get { return _languageSelected; } set { _languageSelected = value; CheckCanComment(); } }
        public bool CanComment { get { return _canComment; } private set { _canComment = value; OnPropertyChanged("CanComment"); (CommentCommand as Command)?.ChangeCanExecute(); } }
        public ICommand CommentCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }
        // Needed to pop the popup from the navigation stack, thus 'closing' it
        private PopupPage _popup;

        public InsurabilityLetterSelectModel(PopupPage popup)
        {
            _popup = popup;
            _documents = Session.Content["documents"] as Documents;
            _members = ((Policy)Session.Content["policy"]).Members();
            SelectOption = _._("select_option");
            // The picker identifies members by display name only; with duplicate names, Download
            // resolves to the first match.
            MemberItems = _members.Select(member => member.ClientName).ToList();
            // The ObjectId codes are what Download sends as lang; the names are translated for
            // display.
            LanguageDocument = new List<StandarObjectList>
            {
                new StandarObjectList { ObjectId = "ES", ObjectName = _._("spanish") },
                new StandarObjectList { ObjectId = "EN", ObjectName = _._("english") },
                new StandarObjectList { ObjectId = "PT", ObjectName = _._("portuguese") }
            };
            // The second lambda is the can-execute check; it reads the field the CanComment setter
            // keeps current.
            CommentCommand = new Command(async () => await Download(), () => _canComment);
            CancelCommand = new Command(Cancel);
        }

        public bool CheckCanComment()
        {
            // Both picks must be non-null; clearing either one disables accept again.
            CanComment = _selectedMember != null && _languageSelected != null;
            return CanComment;
        }

        private async void Cancel()
        {
            await _popup.Navigation.PopPopupAsync();
        }

        private async Task Download()
        {
            IsRunning = true;
            OnPropertyChanged("IsRunning");
            try
            {
                // First throws if no member has that name; the catch below turns that into an
                // alert.
                PolicyMember member = _members.First(item => item.ClientName == _selectedMember);
                Document letter = _documents.CartaAsegurabilidad;
                // The URL ends as ?insured=<ClientNumber>&lang=<ES, EN or PT>.
                Stream stream = await WebService.Document(letter.DirectDownload + "?insured=" + member.ClientNumber + "&lang=" + _languageSelected.ObjectId, Session.Content["jwt"] as string);
                DependencyService.Get<IShareable>().OpenShareIntent(stream, letter.Label + ".pdf", "application/pdf");
                // Cancel is async void and not awaited, so the close is started after the share
                // intent opens. If the download fails, this line is skipped.
                Cancel();
            }
            catch (Exception ex)
            {
                await PageService.DisplayAlert(_._("error_ocurred"), _._(ex.Message), _._("accept"), null);
            }
            // IsRunning is an auto-property, so each change is announced by hand.
            IsRunning = false;
            OnPropertyChanged("IsRunning");
        }
    }
}
