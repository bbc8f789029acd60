// Stand-in for the Keeper SDK (KeeperSecurity.Configuration), written from the program's callers only.
namespace KeeperSecurity.Configuration
{
    /// <summary>
    /// Where the Keeper client keeps its configuration, as JSON bytes.
    /// </summary>
    public interface IJsonConfigurationLoader
    {
        byte[] LoadJson();

        void StoreJson(byte[] json);
    }
}
