using System;
using Xamarin.Forms;

namespace ObteRio.Components
{
    /// <summary>
    /// A label showing an e-mail address; a tap opens a new mail to CommandParameter.
    /// </summary>
    public class EmailLabel : Label
    {
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(string), typeof(EmailLabel), null);

        public string CommandParameter
        {
            get { return (string)GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public EmailLabel()
        {
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => Device.OpenUri(new Uri("mailto:" + CommandParameter))) });
        }
    }
}
