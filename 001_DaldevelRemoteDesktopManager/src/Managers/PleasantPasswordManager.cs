/*
 * Supports signing in through a PassManClient. GenerateDictionaryKey hashes a host and user name
 * into a lookup key. SetTwoFactor asks the user for a second-factor code and hands it to the
 * client. CurrentKey is a shared static value that callers set and read.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.Utils;
using PassMan.Client;
using System.Linq;
using System.Security;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class PleasantPasswordManager
    {
        public static string CurrentKey { get; set; }

        public static string GenerateDictionaryKey(string host, string username)
        { 
            // The parts are joined with a semicolon before hashing, so host "srv" and user "bob"
            // hash the text "srv;bob".
            return UnsafeEncryptionUtils.CreateSHAHash(string.Join(";", host, username));
        }

        public static bool SetTwoFactor(PassManClient passManClient, string host, string username)
        {
            if (passManClient == null || string.IsNullOrWhiteSpace(host) || string.IsNullOrWhiteSpace(username)) {
                return false;
            }

            string twoFactorType;
            string passManClientTwoFactorType = passManClient.TwoFactorProvider;

            // Known provider IDs become localized dialog titles, and both Yubikey variants share
            // one title; an unknown ID is shown exactly as received.
            switch (passManClientTwoFactorType)
            {
                case "google-authenticator":
                    twoFactorType = BusinessResources.TwoFactorAuthenticationType_GoogleAuthenticator;
                    break;
                case "radius":
                    twoFactorType = BusinessResources.TwoFactorAuthenticationType_Radius;
                    break;
                case "yubikey":
                case "yubikey-embedded-server":
                    twoFactorType = BusinessResources.TwoFactorAuthenticationType_Yubikey;
                    break;
                default:
                    twoFactorType = passManClientTwoFactorType;
                    break;
            };

            string twoFactorToken = string.Empty;

            // Whatever the dialog returns, including an empty string, becomes the token, and the
            // method still returns true. Host and username are only checked, never used.
            twoFactorToken = UIService.ShowTextFieldDialog(twoFactorType, null, UIResources.lblTwoFactorKey);
            passManClient.TwoFactorToken = twoFactorToken;

            return true;
        }
    }
}
