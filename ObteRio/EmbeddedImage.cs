/*
 * XAML markup extension that turns ResourceId, which can be written as element content, into an
 * ImageSource from an embedded resource, or null when the id is blank.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
    [ContentProperty("ResourceId")]
    public class EmbeddedImage : IMarkupExtension
    {
        public string ResourceId { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (string.IsNullOrWhiteSpace(ResourceId))
            {
                return null;
            }
            return ImageSource.FromResource(ResourceId);
        }
    }
}
