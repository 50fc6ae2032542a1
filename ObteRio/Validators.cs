using System.Linq;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace ObteRio
{
    /// <summary>
    /// A behaviour that acts on each change of its entry's text.
    /// </summary>
    public abstract class EntryTextBehavior : Behavior<Entry>
    {
        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(entry);
        }

        protected abstract void OnTextChanged(object sender, TextChangedEventArgs e);
    }

    /// <summary>
    /// Keeps only the digits of a card number and groups them by four: "4111 1111 1111 1111".
    /// </summary>
    public class CreditCardMaskValidator : EntryTextBehavior
    {
        protected override void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            string digits = new string((e.NewTextValue ?? "").Where(char.IsDigit).ToArray());
            string masked = Regex.Replace(digits, ".{4}(?!$)", "$0 ");
            if (masked != e.NewTextValue)
            {
                ((Entry)sender).Text = masked;
            }
        }
    }

    /// <summary>
    /// Cuts the text to MaxLength characters.
    /// </summary>
    public class MaxLenghtValidator : EntryTextBehavior
    {
        public int MaxLength { get; set; }

        protected override void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.NewTextValue != null && e.NewTextValue.Length > MaxLength)
            {
                ((Entry)sender).Text = e.NewTextValue.Substring(0, MaxLength);
            }
        }
    }

    /// <summary>
    /// Keeps only the digits of an expiration date and writes them as MM/YY.
    /// </summary>
    public class ExpiredDateMaskValidator : EntryTextBehavior
    {
        protected override void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            string digits = new string((e.NewTextValue ?? "").Where(char.IsDigit).ToArray());
            string masked = digits.Length > 2 ? digits.Substring(0, 2) + "/" + digits.Substring(2) : digits;
            if (masked != e.NewTextValue)
            {
                ((Entry)sender).Text = masked;
            }
        }
    }

    /// <summary>
    /// Shows the text in red while it is not an e-mail address.
    /// </summary>
    public class EmailValidator : EntryTextBehavior
    {
        const string EmailPattern = @"^[^@\s]+@[^@\s]+\.[^@\s]+$";

        protected override void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            bool valid = Regex.IsMatch(e.NewTextValue ?? "", EmailPattern);
            ((Entry)sender).TextColor = valid ? Color.Default : Color.Red;
        }
    }
}
