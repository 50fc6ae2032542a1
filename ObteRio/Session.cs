/*
 * XAML markup extension that resolves a session value by key. ContentProperty lets the key be
 * written positionally, the constructor takes the shared SessionService instance, and ProvideValue
 * returns the stored object, or an empty string when the key is missing.
 */
using System;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
namespace ObteRio
{
    [ContentProperty("Key")]
    public class Session : IMarkupExtension
    {
        ISessionService SessionService;
        public string Key { get; set; }
        internal static readonly object Content;
        public Session()
        {
            SessionService = ObteRio.SessionService.Instance;

        }
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (this.SessionService.Content.ContainsKey(this.Key)) {
                return this.SessionService.Content[this.Key];
            }else{
                return "";
            }
        }
    }
}
