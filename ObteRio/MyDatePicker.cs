using Xamarin.Forms;

namespace ObteRio
{
    /// <summary>
    /// The date picker of the search forms.
    /// </summary>
    public class MyDatePicker : DatePicker
    {
    }
}
