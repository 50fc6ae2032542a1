// Stand-in for Xamarin.Essentials' Browser on the stand-in phone: opening a page prints its
// address, or goes to Opener when a phone or test has set it.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Browser
    {
        public static Func<string, Task> Opener { get; set; }

        public static Task OpenAsync(string uri)
        {
            if (Opener != null)
                return Opener(uri);
            Console.WriteLine("Opening: " + uri);
            return Task.CompletedTask;
        }
    }
}
