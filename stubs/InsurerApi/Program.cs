// Stand-in for the insurer's web API: serves, on this machine, the endpoints the app's
// WebService calls, from the seed data in seed.json. Started with `dotnet run --project
// stubs/InsurerApi`; OBTERIO_API (default http://localhost:5080/) gives the address it listens on.
using InsurerApi;

string address = Environment.GetEnvironmentVariable("OBTERIO_API");
var server = Server.Start(string.IsNullOrEmpty(address) ? "http://localhost:5080/" : address);
Console.WriteLine("Insurer API stand-in listening on " + string.Join(", ", server.Urls));
server.WaitForShutdown();
