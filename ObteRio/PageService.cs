using System;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace ObteRio
{
    /// <summary>
    /// Navigation, popups and alerts on the app's current page.
    /// </summary>
    public class PageService : IPageService
    {
        /// <summary>
        /// The navigation of the page on top: the last modal page if there is one, else the main
        /// page.
        /// </summary>
        INavigation Navigation
        {
            get
            {
                Page main = MainPage();
                return (main.Navigation.ModalStack.LastOrDefault() ?? main).Navigation;
            }
        }

        /// <summary>
        /// The page the member sees: the top of the navigation stack, or the selected tab.
        /// </summary>
        Page CurrentPage
        {
            get
            {
                Page page = MainPage().Navigation.ModalStack.LastOrDefault() ?? MainPage();
                while (page is IPageContainer<Page> container && container.CurrentPage != null)
                {
                    page = container.CurrentPage;
                }
                return page;
            }
        }

        public Task PushAsync(Page page) => Navigation.PushAsync(page);

        public Task PopAsync() => Navigation.PopAsync();

        public Task PushModalAsync(Page page) => Navigation.PushModalAsync(page);

        public Task PopToRootAsync() => Navigation.PopToRootAsync();

        public Task PushPopupAsync(PopupPage popupPage, bool animated = true) => Navigation.PushPopupAsync(popupPage, animated);

        /// <summary>
        /// With no cancel text the alert has the single ok button and answers true.
        /// </summary>
        public async Task<bool> DisplayAlert(string title, string message, string ok, string cancel = null)
        {
            if (cancel == null)
            {
                await CurrentPage.DisplayAlert(title, message, ok);
                return true;
            }
            return await CurrentPage.DisplayAlert(title, message, ok, cancel);
        }

        public Task<string> DisplayActionSheet(string title, string cancel, string delete, params string[] values) =>
            CurrentPage.DisplayActionSheet(title, cancel, delete, values);

        public void SetPage(Page page, bool isNavigationPage = false)
        {
            Current().MainPage = isNavigationPage ? new NavigationPage(page) : page;
        }

        public Page MainPage() => Current().MainPage;

        public Application Current() => Application.Current;

        public Task OpenBrowser(Uri uri)
        {
            Device.OpenUri(uri);
            return Task.CompletedTask;
        }
    }
}
