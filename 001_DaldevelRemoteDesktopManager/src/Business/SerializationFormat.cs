/*
 * One serialization format, Xml; as value zero it is the default.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    public enum SerializationFormat
    {
        Xml,
    }
}
