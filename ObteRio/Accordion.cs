using System.Collections.Generic;
using Xamarin.Forms;

namespace ObteRio
{
    /// <summary>
    /// Collapsible sections, one per AccordionSource: a header button that opens or closes the
    /// section's content. With FirstExpaned the first section starts open.
    /// </summary>
    public class Accordion : ContentView
    {
        public class AccordionSource
        {
            public string HeaderText { get; set; }
            public Color HeaderTextColor { get; set; }
            public Color HeaderBackGroundColor { get; set; }
            public View ContentItems { get; set; }
        }

        public bool FirstExpaned { get; set; }

        public List<AccordionSource> DataSource { get; set; }

        /// <summary>
        /// Lays out the sections of DataSource.
        /// </summary>
        public void DataBind()
        {
            var sections = new StackLayout { Spacing = 1 };
            bool first = true;
            foreach (AccordionSource source in DataSource ?? new List<AccordionSource>())
            {
                View content = source.ContentItems;
                content.IsVisible = first && FirstExpaned;
                var header = new Button
                {
                    Text = source.HeaderText,
                    TextColor = source.HeaderTextColor,
                    BackgroundColor = source.HeaderBackGroundColor
                };
                header.Clicked += (sender, e) => content.IsVisible = !content.IsVisible;
                sections.Children.Add(header);
                sections.Children.Add(content);
                first = false;
            }
            Content = sections;
        }
    }
}
