using System.Windows.Input;
using Xamarin.Forms;

namespace ObteRio
{
    /// <summary>
    /// One row of MultipleSelectView: a choice with its check box. Tapping the text changes the
    /// check box too.
    /// </summary>
    public class MultipleSelect : BaseViewModel
    {
        private bool _isChecked;

        public string Id { get; set; }
        public string Text { get; set; }
        public bool IsChecked { get { return _isChecked; } set { SetValue(ref _isChecked, value); } }
        public ICommand ChangeStateCommand { get; private set; }

        public MultipleSelect()
        {
            ChangeStateCommand = new Command(() => IsChecked = !IsChecked);
        }
    }
}
