/*
 * Exposes SyncTypeService's descriptor array, read from the service on each access.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static class SyncTypeManager
    {
        internal static SyncTypeDescriptor[] Descriptors => SyncTypeService.Descriptors;
    }
}
