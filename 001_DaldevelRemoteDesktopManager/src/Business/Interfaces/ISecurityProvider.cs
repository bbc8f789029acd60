namespace Daldevel.RemoteDesktopManager.Business.Interfaces
{
    /// <summary>
    /// Encrypts the saved form of entries with the data source's key, and decrypts it.
    /// </summary>
    public interface ISecurityProvider
    {
        string Decrypt(string value);

        string Encrypt(string value);
    }
}
