using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings of a terminal or port-forward entry: host, credentials, forwarded ports and the
    /// private key it signs in with (or where to find it).
    /// </summary>
    [Serializable]
    public class TerminalConnection
    {
        public string Domain { get; set; }

        public string Host { get; set; }

        public int HostPort { get; set; }

        public string Password { get; set; }

        public PortForward[] PortForwards { get; set; } = new PortForward[0];

        public string PrivateKeyData { get; set; }

        public string PrivateKeyFileName { get; set; }

        public string PrivateKeyPassPhrase { get; set; }

        public bool PrivateKeyPromptForPassPhrase { get; set; }

        public PrivateKeyType PrivateKeyType { get; set; }

        public string Username { get; set; }

        /// <summary>
        /// Keeps the key; a null key clears it.
        /// </summary>
        public void SetPrivateKey(DataPrivateKey dataPrivateKey)
        {
            this.PrivateKeyType = dataPrivateKey?.PrivateKeyType ?? PrivateKeyType.None;
            this.PrivateKeyData = dataPrivateKey?.PrivateKeyData;
        }

        /// <summary>
        /// The key kept here, or null when there is none.
        /// </summary>
        public DataPrivateKey ToPrivateKey()
            => this.PrivateKeyType == PrivateKeyType.None ? null : new DataPrivateKey { PrivateKeyType = this.PrivateKeyType, PrivateKeyData = this.PrivateKeyData };
    }
}
