using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Rg.Plugins.Popup.Pages;

namespace ObteRio
{
    /// <summary>
    /// Page service.
    /// </summary>
    public interface IPageService
    {
        // Navigation
        /// <summary>
        /// Push the specified page.
        /// </summary>
        Task PushAsync(Page page);

        /// <summary>
        /// Pops the page.
        /// </summary>
        Task PopAsync();

        /// <summary>
        /// Pushs the modal.
        /// </summary>
        Task PushModalAsync(Page page);

        /// <summary>
        /// Pops to root.
        /// </summary>
        Task PopToRootAsync();


        //Popup
        /// <summary>
        /// Pushs the popup asynchronous.
        /// </summary>
        /// <returns>The popup asynchronous.</returns>
        /// <param name="popupPage">Popup page.</param>
        /// <param name="animated">If set to <c>true</c> animated.</param>
        Task PushPopupAsync(PopupPage popupPage, bool animated = true);

        //Alerts
        /// <summary>
        /// Displaies the alert.
        /// </summary>
        /// <returns>The alert.</returns>
        /// <param name="title">Title.</param>
        /// <param name="message">Message.</param>
        /// <param name="ok">Ok.</param>
        /// <param name="cancel">Cancel.</param>
        Task<bool> DisplayAlert(string title, string message, string ok, string cancel = null);

        /// <summary>
        /// Displaies the action sheet.
        /// </summary>
        /// <returns>The action sheet.</returns>
        /// <param name="title">Title.</param>
        /// <param name="cancel">Cancel.</param>
        /// <param name="values">Values.</param>
        Task<string> DisplayActionSheet(string title, string cancel, string delete, params string[] values);

        /// <summary>
        /// Sets the page.
        /// </summary>
        /// <param name="page">Page.</param>
        /// <param name="isNavigationPage">If set to <c>true</c> is navigation page.</param>
        void SetPage(Page page, bool isNavigationPage = false);

        //Bonus
        /// <summary>
        /// Main page.
        /// </summary>
        /// <returns>The page.</returns>
        Page MainPage();

        /// <summary>
        /// Current this instance.
        /// </summary>
        Application Current();

        /// <summary>
        /// Opens the given address outside the app's page stack.
        /// </summary>
        Task OpenBrowser(Uri uri);

    }
}
