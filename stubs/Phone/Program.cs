// The stand-in phone's console: runs ObteRio's App on the phone, takes one command a line from the
// keyboard or a piped file (the end of input ends the phone) and prints each new screen.
using StandIn;

var phone = Phone.Start(() => new ObteRio.App(), Console.Out, Directory.GetCurrentDirectory());
bool echo = Console.IsInputRedirected;
while (!phone.Stopped && Console.ReadLine() is { } line)
{
    if (echo)
        Console.WriteLine("> " + line);
    phone.Run(line);
}
phone.Stop();
