/*
 * Data holders for a database-backed account source. KeePassAccount carries one account's
 * identity, credentials and OTP info. KeePassSettings carries the database, key file, mode, filter
 * and server credentials, along with the filtered account list.
 */
using System.Security;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class KeePassAccount
    {
        /// <summary>
        /// Both constructors set every string to empty and the password to a new empty
        /// SecureString, so only OTPInfo starts as null.
        /// </summary>
        public KeePassAccount()
        {
            ID = string.Empty;
            Name = string.Empty;
            Username = string.Empty;
            Domain = string.Empty;
            Password = new SecureString();
        }

        public KeePassAccount(string id, string name)
        {
            ID = id;
            Name = name;
            Username = string.Empty;
            Domain = string.Empty;
            Password = new SecureString();
        }

        #region Properties

        public string Domain { get; set; }

        public string ID { get; set; }

        public string Name { get; set; }

        public OTPInfo OTPInfo { get; set; }

        public SecureString Password { get; set; }

        public string Username { get; set; }

        #endregion
    }

    public class KeePassSettings
    {
        #region Properties

        public bool AllowCustomCredentials { get; set; }

        public string Database { get; set; }

        public string Filter { get; set; }

        public KeePassAccount[] FilteredAccountList { get; set; }

        public string Keyfile { get; set; }

        public KeePassMode Mode { get; set; }

        public bool OpenFromUrl { get; set; }

        /// <summary>
        /// Password and ServerPassword are plain strings here, unlike the SecureString on
        /// KeePassAccount.
        /// </summary>
        public string Password { get; set; }

        public string ServerPassword { get; set; }

        public string ServerUsername { get; set; }

        #endregion
    }
}
