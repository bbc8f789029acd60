/*
 * Exposes SessionToolTypeService's descriptor array, read from the service on each access.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static class SessionToolTypeManager
    {
        internal static SessionToolConnectionTypeDescriptor[] Descriptors => SessionToolTypeService.Descriptors;
    }
}
