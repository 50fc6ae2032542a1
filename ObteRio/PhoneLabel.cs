/*
 * A Label that dials a number when tapped. Its constructor adds a tap recognizer whose command
 * opens a tel: URI built from CommandParameter, which is a bindable string property.
 */
using System;
using Xamarin.Forms;

namespace ObteRio.Components
{
    /// <summary>
    /// A label showing a phone number; a tap dials CommandParameter.
    /// </summary>
    public class PhoneLabel : Label
    {
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(string), typeof(PhoneLabel), null);

        public string CommandParameter
        {
            get { return (string)GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public PhoneLabel()
        {
            // CommandParameter is read at tap time, so a value bound later is used. A null
            // parameter gives the bare URI "tel:".
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => Device.OpenUri(new Uri("tel:" + CommandParameter))) });
        }
    }
}
