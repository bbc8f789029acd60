namespace Daldevel.Rpc.Structures
{
    /// <summary>
    /// The description of a remote interface.
    /// </summary>
    internal class Interface
    {
    }
}
