/*
 * Keeps the Keeper library's JSON configuration encrypted in the option extension. StoreJson
 * encrypts bytes into a Base64 string, and LoadJson decrypts that string back. Both use the same
 * passphrase constant and the same 10000u argument, and these must stay equal for stored data to
 * be read back.
 */
using System;
using Daldevel.Cryptography;
using Daldevel.RemoteDesktopManager.Managers;
using KeeperSecurity.Configuration;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class KeeperJsonConfigurationLoader : IJsonConfigurationLoader
    {
        #region Constants

        private const string ENCRYPTION_KEY = "<ENCRYPTION_KEY>";

        #endregion

        #region Methods

        public byte[] LoadJson()
        {
            try
            {
                return Managed.DecryptWithPassword(Managers.OptionManager.OptionExtension.KeeperJsonConfiguration, ENCRYPTION_KEY, 10000u);
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex, false, true);
                // A failed decryption is logged and yields an empty array rather than an
                // exception.
                return new byte[0];
            }
        }

        public void StoreJson(byte[] json)
        {
            try
            {
                Managers.OptionManager.OptionExtension.KeeperJsonConfiguration = Managed.EncryptWithPasswordAsBase64String(json, ENCRYPTION_KEY, 10000u);
            }
            catch (Exception ex)
            {
                // If encryption throws, the assignment never runs, so the stored value stays
                // unchanged and the error is only logged.
                LogManager.LogDebug(ex, false, true);
            }
        }

        #endregion
    }
}
