// Stand-in for the BottomBar.XamarinForms package (not served by any registry here): a tabbed
// page whose tabs sit at the bottom. On the stand-in phone it is a plain TabbedPage.
using Xamarin.Forms;

namespace BottomBar.XamarinForms
{
    public class BottomBarPage : TabbedPage
    {
    }
}
