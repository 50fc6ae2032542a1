/*
 * Makes the Children list of a bottom bar page bindable: assigning ChildrenList fires a change
 * callback that copies the assigned pages into the page's real Children collection.
 */
using System.Collections.Generic;
using BottomBar.XamarinForms;
using Xamarin.Forms;

namespace ObteRio
{

    public class BottomBarPageExtended : BottomBarPage
    {
        public BottomBarPageExtended()
            : base() { }

        public static readonly BindableProperty ChildrenListProperty =
        BindableProperty.Create<BottomBarPageExtended, IList<Page>>(
            o => o.Children,
            new List<Page>(),
            BindingMode.OneWay,
            propertyChanged: UpdateList);

        public IList<Page> ChildrenList
        {
            get { return (IList<Page>)GetValue(ChildrenListProperty); }
            set { SetValue(ChildrenListProperty, value); }
        }

        /// <summary>
        /// Clears Children before copying, so the tabs always match the bound list and earlier
        /// pages are never kept or duplicated. The new list is read back through ChildrenList
        /// rather than from newvalue.
        /// </summary>
        private static void UpdateList(BindableObject bindable, IList<Page> oldvalue, IList<Page> newvalue)
        {
            var bbp = bindable as BottomBarPageExtended;
            if (bbp != null)
            {
                bbp.Children.Clear();
                foreach (var page in bbp.ChildrenList)
                    bbp.Children.Add(page);
            }
        }
    }
}
