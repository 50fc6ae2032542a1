/*
 * Subclasses Frame without adding any members, so it behaves exactly like a Frame.
 */
using Xamarin.Forms;

namespace ObteRio
{
    public class CardView : Frame
    {
        public CardView()
        {
        }
    }
}
