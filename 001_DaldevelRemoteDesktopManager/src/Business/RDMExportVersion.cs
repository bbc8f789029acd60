/*
 * The versions of an .rdm export; Version2, the only member, is 0.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    public enum RDMExportVersion
    {
        Version2,
    }
}
