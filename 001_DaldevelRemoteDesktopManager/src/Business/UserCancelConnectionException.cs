using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The user cancelled the sign-in to a data source, or it could not be asked from here.
    /// </summary>
    public class UserCancelConnectionException : Exception
    {
        public UserCancelConnectionException()
            : base("The connection to the data source was cancelled.")
        {
        }

        public UserCancelConnectionException(string message)
            : base(message)
        {
        }
    }
}
