/*
 * Contract for any type that can return a Structures.Interface instance.
 */
namespace Daldevel.Rpc.Structures
{
    internal interface IInterfaceProvider
    {
        Structures.Interface GetInterface();
    }
}
