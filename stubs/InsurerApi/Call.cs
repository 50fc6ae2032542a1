// Stand-in for the insurer's web API: one request, with its form fields and, for endpoints
// that need a session, the signed-in policy.
using System.Text.Json.Nodes;

namespace InsurerApi
{
    public class Call
    {
        public HttpRequest Request { get; private set; }
        public IFormCollection Fields { get; private set; }

        /// <summary>The policy number the session token belongs to (null on open endpoints).</summary>
        public string PolicyNumber { get; private set; }

        /// <summary>The address the request came to, ending in '/'.</summary>
        public string BaseUrl => Request.Scheme + "://" + Request.Host + "/";

        public JsonObject Policy => Store.Policy(PolicyNumber);

        public static async Task<Call> Read(HttpContext context, bool open)
        {
            var call = new Call { Request = context.Request };
            call.Fields = context.Request.HasFormContentType ? await context.Request.ReadFormAsync() : FormCollection.Empty;
            if (!open)
            {
                string header = context.Request.Headers.Authorization.ToString();
                string token = header.StartsWith("Bearer ") ? header.Substring(7) : context.Request.Query["jwt"].ToString();
                call.PolicyNumber = Store.PolicyOfToken(token) ?? throw new ApiError(401, 401, "Invalid or expired session token");
            }
            return call;
        }

        /// <summary>A form field, else a query value, else null.</summary>
        public string this[string key]
        {
            get
            {
                string value = Fields.ContainsKey(key) ? Fields[key].ToString() : Request.Query[key].ToString();
                return string.IsNullOrEmpty(value) ? null : value;
            }
        }

        /// <summary>A required field; refuses the call when it is missing.</summary>
        public string Need(string key) => this[key] ?? throw new ApiError(400, 400, "Missing field: " + key);
    }
}
