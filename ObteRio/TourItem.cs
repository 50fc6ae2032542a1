/*
 * Data for one tour screen: title and content text, an icon, two display flags and a settable
 * command.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace ObteRio
{
    public class TourItem
    {
        public string Title { get; set; }
        public string Content { get; set; }
        public ImageSource Icon { get; set; }
        public bool HasButton { get; set; }
        public bool ShowTextAndImage { get; set; }
        public ICommand GoDashboardCommand { get; set; }

        /// <summary>
        /// Defaults hide the button and show both text and image.
        /// </summary>
        public TourItem()
        {
            HasButton = false;
            ShowTextAndImage = true;
        }
    }
}
