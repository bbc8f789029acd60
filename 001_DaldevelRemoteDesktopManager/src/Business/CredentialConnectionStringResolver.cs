using System;
using System.Data.Common;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A connection-string credential: the user and password the string names.
    /// </summary>
    public class CredentialConnectionStringResolver : CredentialResolver
    {
        private static readonly string[] UserKeys = { "User ID", "UID", "User", "Username", "User Name" };

        private static readonly string[] PasswordKeys = { "Password", "PWD" };

        public CredentialConnectionStringResolver(CredentialsConnection credentialsConnection)
            : base(credentialsConnection)
        {
        }

        /// <summary>
        /// Null when the string names neither a user nor a password, or cannot be read.
        /// </summary>
        public override global::RemoteDesktopManager.AddOn.CredentialInfo Resolve()
        {
            var builder = new DbConnectionStringBuilder();
            try
            {
                builder.ConnectionString = this.CredentialsConnection.ConnectionString ?? string.Empty;
            }
            catch (ArgumentException)
            {
                return null;
            }

            string Find(string[] keys) => keys.Where(builder.ContainsKey).Select(key => Convert.ToString(builder[key])).FirstOrDefault();
            var userName = Find(UserKeys);
            var password = Find(PasswordKeys);
            return userName == null && password == null ? null : new global::RemoteDesktopManager.AddOn.CredentialInfo { UserName = userName, Password = password };
        }
    }
}
