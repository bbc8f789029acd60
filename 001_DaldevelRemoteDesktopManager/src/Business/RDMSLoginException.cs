using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A sign-in to a server that the server refused; the message says why.
    /// </summary>
    public class RDMSLoginException : Exception
    {
        public RDMSLoginException(string message)
            : base(message)
        {
        }
    }
}
