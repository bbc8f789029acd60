// Stand-in for the client of the sign-in service (Daldevel.Hub.Lucid.Clients): the keys an account keeps for a device.
namespace Daldevel.Hub.Lucid.Clients
{
    /// <summary>
    /// The account's private key encrypted with the key of one device, base64url.
    /// </summary>
    public class EncryptionContext
    {
        public string DeviceEncryptedPrivateKey { get; set; }
    }
}
