/*
 * Wraps a page's own view in a grid that also holds one activity indicator bound to IsBusy, so a
 * subclass sets PageContent instead of Content. Setting PageContent rebuilds the grid through the
 * property-changed callback, and the constructor's bindings keep the indicator running and visible
 * only while IsBusy is true.
 */
using Xamarin.Forms;

namespace ObteRio
{
    /// <summary>
    /// A ContentPage whose content is given as PageContent and is covered by an activity
    /// indicator while the page is busy.
    /// </summary>
    public class RalsavoContentPage : ContentPage
    {
        /// <summary>
        /// The callback fires only when the value changes, so Content stays unset until a non-null
        /// view is assigned.
        /// </summary>
        public static readonly BindableProperty PageContentProperty = BindableProperty.Create(
            nameof(PageContent), typeof(View), typeof(RalsavoContentPage), null,
            propertyChanged: (bindable, oldValue, newValue) => ((RalsavoContentPage)bindable).ShowContent());

        public View PageContent
        {
            get { return (View)GetValue(PageContentProperty); }
            set { SetValue(PageContentProperty, value); }
        }

        readonly ActivityIndicator _busyIndicator = new ActivityIndicator
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };

        public RalsavoContentPage()
        {
            _busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding(nameof(IsBusy), source: this));
            _busyIndicator.SetBinding(IsVisibleProperty, new Binding(nameof(IsBusy), source: this));
        }

        void ShowContent()
        {
            var grid = new Grid();
            if (PageContent != null)
            {
                // Added before the indicator, which therefore draws above the content in the same
                // cell.
                grid.Children.Add(PageContent);
            }
            grid.Children.Add(_busyIndicator);
            Content = grid;
        }
    }
}
