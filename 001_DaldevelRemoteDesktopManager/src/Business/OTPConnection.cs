using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The one-time password of an entry: where it comes from and, for its own key, how the code
    /// is computed.
    /// </summary>
    [Serializable]
    public class OTPConnection
    {
        public OTPCodeSize CodeSize { get; set; }

        public OTPCombineMode CombineMode { get; set; }

        /// <summary>
        /// The ID of the entry that holds the one-time password, for the Repository source modes.
        /// </summary>
        public string ConnectionID { get; set; } = string.Empty;

        public OTPHashAlgorithm HashAlgorithm { get; set; }

        public string Key { get; set; } = string.Empty;

        public string PrivateVaultSearchString { get; set; } = string.Empty;

        public string QRCodeAccountName { get; set; } = string.Empty;

        public string QRCodeApplicationName { get; set; } = string.Empty;

        public CredentialSourceMode SourceMode { get; set; }

        /// <summary>
        /// The seconds each code lasts.
        /// </summary>
        public int TimeStep { get; set; } = 30;
    }
}
