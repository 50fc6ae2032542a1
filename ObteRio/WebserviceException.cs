using System;

namespace ObteRio
{
    /// <summary>
    /// Any failed call to the insurer's web API: Code is the service's error code (123 marks a
    /// message meant for the member), or 0 when the service could not be reached.
    /// </summary>
    public class WebserviceException : Exception
    {
        public int Code { get; private set; }

        public WebserviceException(int code, string message) : base(message)
        {
            Code = code;
        }
    }
}
