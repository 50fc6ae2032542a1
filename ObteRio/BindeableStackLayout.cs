using System.Collections.Generic;
using Xamarin.Forms;

namespace ObteRio
{
    /// <summary>
    /// A StackLayout whose children are the views of the bound ChildrenList; each new list
    /// replaces the children.
    /// </summary>
    public class BindeableStackLayout : StackLayout
    {
        public static readonly BindableProperty ChildrenListProperty = BindableProperty.Create(
            nameof(ChildrenList), typeof(IList<View>), typeof(BindeableStackLayout), null,
            propertyChanged: (bindable, oldValue, newValue) => ((BindeableStackLayout)bindable).ShowChildren((IList<View>)newValue));

        public IList<View> ChildrenList
        {
            get { return (IList<View>)GetValue(ChildrenListProperty); }
            set { SetValue(ChildrenListProperty, value); }
        }

        void ShowChildren(IList<View> views)
        {
            Children.Clear();
            foreach (View view in views ?? new List<View>())
            {
                Children.Add(view);
            }
        }
    }
}
