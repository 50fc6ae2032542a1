// Stand-in for the insurer's web API: its data. The seed file's collections, keyed by policy
// number where they belong to a policy, kept in memory; posts change them, and later reads
// answer from them. Sessions are random tokens bound to a policy.
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace InsurerApi
{
    public static class Store
    {
        static readonly object Gate = new object();
        static readonly Dictionary<string, string> Tokens = new Dictionary<string, string>();

        public static JsonObject Seed { get; private set; }

        /// <summary>The mails the API was asked to send, in order.</summary>
        public static List<string> Outbox { get; } = new List<string>();

        public static void Load(string path)
        {
            lock (Gate)
            {
                Seed = JsonNode.Parse(File.ReadAllText(path)).AsObject();
                Tokens.Clear();
                Outbox.Clear();
            }
        }

        public static JsonObject Policy(string policyNumber) => policyNumber == null ? null : Section("policies")[policyNumber] as JsonObject;

        /// <summary>A top-level collection of the seed, created empty when absent.</summary>
        public static JsonObject Section(string name)
        {
            lock (Gate)
            {
                if (Seed[name] is not JsonObject section)
                {
                    section = new JsonObject();
                    Seed[name] = section;
                }
                return section;
            }
        }

        /// <summary>The entry of a policy in a collection (a copy, safe to change), or null.</summary>
        public static JsonNode Of(string section, string policyNumber)
        {
            lock (Gate)
            {
                return Section(section)[policyNumber]?.DeepClone();
            }
        }

        /// <summary>Appends an item to a policy's list in a collection and returns it.</summary>
        public static JsonObject Add(string section, string policyNumber, JsonObject item)
        {
            lock (Gate)
            {
                if (Section(section)[policyNumber] is not JsonArray list)
                {
                    list = new JsonArray();
                    Section(section)[policyNumber] = list;
                }
                list.Add(item);
                return item;
            }
        }

        /// <summary>Replaces a policy's entry in a collection.</summary>
        public static void Set(string section, string policyNumber, JsonNode value)
        {
            lock (Gate)
            {
                Section(section)[policyNumber] = value;
            }
        }

        public static string NewToken(string policyNumber)
        {
            string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
            lock (Gate)
            {
                Tokens[token] = policyNumber;
            }
            return token;
        }

        public static string PolicyOfToken(string token)
        {
            lock (Gate)
            {
                return token != null && Tokens.TryGetValue(token, out string policy) ? policy : null;
            }
        }

        /// <summary>Sends a mail: it goes to the outbox and is printed.</summary>
        public static void Mail(string to, string subject, string body)
        {
            string mail = "To: " + to + "\nSubject: " + subject + "\n" + body;
            lock (Gate)
            {
                Outbox.Add(mail);
            }
            Console.WriteLine("[outbox]\n" + mail + "\n[/outbox]");
        }
    }
}
