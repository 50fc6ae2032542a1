/*
 * Models a JSON API reply read with Json.NET, mapping each property to a snake_case key through
 * JsonProperty. Setters are not public, so the values are filled in during deserialization rather
 * than by calling code. Errors holds a list of Error entries, each with a message and a numeric
 * code, and Data keeps the payload as objects under string keys.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
namespace ObteRio
{
    public class Response
    {
        [JsonProperty(PropertyName = "api")]
        public string Api { get; protected set; }

        [JsonProperty(PropertyName = "version")]
        public float Version { get; protected set; }

        [JsonProperty(PropertyName = "errors")]
        public List<Error> Errors { get; protected set; }

        [JsonProperty(PropertyName = "status")]
        public int Status { get; protected set; }

        [JsonProperty(PropertyName = "elapsed_time")]
        public string ElapsedTime { get; protected set; }

        [JsonProperty(PropertyName = "memory_usage")]
        public string MemoryUsage { get; protected set; }

        [JsonProperty(PropertyName = "data")]
        public RalsavoDictionary<string, object> Data { get; protected set; }

        // ============================================================ //
        // ========= VALIDATIONS ====================================== //
        // ============================================================ //

        public bool Succefull()
        {
            // Only status 200 counts as success; any other value, including another 2xx code such
            // as 201, makes this return false.
            return Status == 200;
        }
    }

    public class Error
    {
        [JsonProperty(PropertyName = "message")]
        public string Message { get; private set; }

        [JsonProperty(PropertyName = "code")]
        public int Code { get; private set; }

    }
}
