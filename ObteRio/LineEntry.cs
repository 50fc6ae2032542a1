using Xamarin.Forms;

namespace ObteRio
{
    /// <summary>
    /// An Entry drawn as an underline (LineMode) or a full border, in BorderColor, or in
    /// BorderColorFocused while it has the focus; Icon names an image shown beside the text.
    /// </summary>
    public class LineEntry : Entry
    {
        public static readonly BindableProperty LineModeProperty = BindableProperty.Create(nameof(LineMode), typeof(bool), typeof(LineEntry), true);

        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(LineEntry), Color.Default);

        public static readonly BindableProperty BorderColorFocusedProperty = BindableProperty.Create(nameof(BorderColorFocused), typeof(Color), typeof(LineEntry), Color.Default);

        public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(string), typeof(LineEntry), null);

        public bool LineMode
        {
            get { return (bool)GetValue(LineModeProperty); }
            set { SetValue(LineModeProperty, value); }
        }

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        public Color BorderColorFocused
        {
            get { return (Color)GetValue(BorderColorFocusedProperty); }
            set { SetValue(BorderColorFocusedProperty, value); }
        }

        public string Icon
        {
            get { return (string)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }
    }
}
