/*
 * Maps a bound card number to one of the image properties set on the converter by testing the
 * number's digit prefix against brand ranges in a fixed order. The first match wins, and anything
 * else, including null or empty input, gives NotRecognized. ConvertBack throws, so the converter
 * only suits one-way bindings.
 */
using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace ObteRio
{
    /// <summary>
    /// Turns a card number into the image of its brand, known by the number's first digits.
    /// </summary>
    public class CardNumberToImageConverter : IValueConverter
    {
        public ImageSource Amex { get; set; }
        public ImageSource Dinners { get; set; }
        public ImageSource Discover { get; set; }
        public ImageSource JCB { get; set; }
        public ImageSource MasterCard { get; set; }
        public ImageSource Visa { get; set; }
        public ImageSource NotRecognized { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-digits are dropped first, so "3714-4963" is tested as "37144963" and gives Amex.
            // A value that is not a string is treated as empty.
            string number = new string(((value as string) ?? "").Where(char.IsDigit).ToArray());
            if (number.StartsWith("34") || number.StartsWith("37"))
                return Amex;
            if (number.StartsWith("300") || number.StartsWith("301") || number.StartsWith("302") || number.StartsWith("303") || number.StartsWith("304") || number.StartsWith("305") || number.StartsWith("36") || number.StartsWith("38"))
                return Dinners;
            if (number.StartsWith("6011") || number.StartsWith("65"))
                return Discover;
            if (number.StartsWith("35"))
                return JCB;
            // The length check keeps number[1] in range: "5" alone falls through to NotRecognized,
            // "55" matches and "56" does not.
            if (number.Length >= 2 && number[0] == '5' && number[1] >= '1' && number[1] <= '5')
                return MasterCard;
            if (number.StartsWith("4"))
                return Visa;
            return NotRecognized;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
