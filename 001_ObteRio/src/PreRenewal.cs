using Newtonsoft.Json;

namespace ObteRio
{
    public class PreRenewal
    {
    }
}
