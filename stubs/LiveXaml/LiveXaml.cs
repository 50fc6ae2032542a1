// Stand-in for the LiveXAML package's helpers (not served by any registry here), called by the
// app's __livexaml/_livecode_.cs: reflection lookups and error reports.
using System;
using System.Linq;
using System.Reflection;

namespace __livexaml
{
    public static class ReflectionHelper
    {
        public static Type FindType(string fullName)
        {
            Type type = Type.GetType(fullName);
            if (type != null)
            {
                return type;
            }
            return AppDomain.CurrentDomain.GetAssemblies()
                .Select(assembly => assembly.GetType(fullName))
                .FirstOrDefault(found => found != null);
        }

        public static ConstructorInfo GetConstructor(Type type, Type[] parameters)
        {
            return type.GetConstructor(parameters);
        }
    }

    public static class MethodFinder
    {
        public static MethodInfo GetMethod(Type type, string name, bool isPublic, Type[] parameters)
        {
            BindingFlags flags = BindingFlags.Instance | (isPublic ? BindingFlags.Public : BindingFlags.NonPublic);
            return type.GetMethod(name, flags, null, parameters, null);
        }
    }

    public static class ErrorReporter
    {
        public static void ReportError(string message)
        {
            Console.Error.WriteLine("LiveXAML: " + message);
        }
    }

    /// <summary>
    /// Wraps the socket a TcpClient holds.
    /// </summary>
    public class NetworkClient
    {
        public object Socket { get; private set; }

        public static NetworkClient FromObject(object socket)
        {
            return new NetworkClient { Socket = socket };
        }
    }
}
