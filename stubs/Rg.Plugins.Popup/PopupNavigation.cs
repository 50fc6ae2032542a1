// Stand-in for the Rg.Plugins.Popup package: the popup stack. PushAsync puts a popup on top and
// makes it appear; PopAsync takes the top one off.
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation
    {
        private readonly List<PopupPage> _stack = new List<PopupPage>();

        public static PopupNavigation Instance { get; } = new PopupNavigation();

        public IReadOnlyList<PopupPage> PopupStack => _stack;

        /// <summary>
        /// The animate argument is ignored and the push completes at once, while the package plays
        /// the popup's animation first.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            page.Parent = Application.Current;
            _stack.Add(page);
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            if (_stack.Count > 0)
            {
                PopupPage page = _stack[_stack.Count - 1];
                _stack.RemoveAt(_stack.Count - 1);
                page.SendDisappearing();
            }
            return Task.CompletedTask;
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    using Rg.Plugins.Popup.Services;

    public static class NavigationExtension
    {
        public static Task PushPopupAsync(this INavigation navigation, PopupPage page, bool animate = true)
        {
            return PopupNavigation.Instance.PushAsync(page, animate);
        }

        public static Task PopPopupAsync(this INavigation navigation, bool animate = true)
        {
            return PopupNavigation.Instance.PopAsync(animate);
        }
    }
}
