/*
 * Declares a session that loads from a JWT and exposes its content.
 */
using System.Threading.Tasks;

namespace ObteRio
{
    public interface ISessionService
    {
        RalsavoDictionary<string, object> Content { get; }

        Task<bool> LoadSession(string jwt);
        bool ImBeautiful { get; set; }
    }

}
