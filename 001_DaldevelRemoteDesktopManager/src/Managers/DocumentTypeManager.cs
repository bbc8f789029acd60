using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Static pass-through; the descriptor array comes from DocumentTypeService.
    /// </summary>
    static class DocumentTypeManager
    {
        internal static DocumentTypeDescriptor[] Descriptors => DocumentTypeService.Descriptors;
    }
}
