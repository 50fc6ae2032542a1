using System;

namespace ObteRio
{
    /// <summary>
    /// One attachment slot. A null FileName marks the slot as empty for the file check in Send.
    /// </summary>
    public class RalsavoFile
    {
        public Byte[] DataArray { get; set; }

        public String FileName { get; set; }

        public RalsavoFile() { }
    }
}
