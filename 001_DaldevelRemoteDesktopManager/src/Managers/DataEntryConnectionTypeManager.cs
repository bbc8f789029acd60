/*
 * Static pass-through onto DataEntryConnectionTypeService. The descriptor list and the three
 * credential and custom-data calls each forward their arguments unchanged, so callers reach the
 * Kernel service through this class.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using System.Security.Cryptography;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static class DataEntryConnectionTypeManager
    {
        internal static DataEntryConnectionTypeDescriptor[] Descriptors => DataEntryConnectionTypeService.Descriptors;
        internal static void SuppliedLoginCredentials(Connection connection, OpenSessionComment comment)
            => DataEntryConnectionTypeService.SuppliedLoginCredentials(connection, comment);
        /// <summary>
        /// prompt defaults to null and is passed on as null; what a missing prompt means is decided
        /// by the service.
        /// </summary>
        internal static void TouchCopyCustomData(Connection connection, string customDataLabel, OpenSessionComment prompt = null)
            => DataEntryConnectionTypeService.TouchCopyCustomData(connection, customDataLabel, prompt);
        internal static void TouchLoginCredentials(Connection connection, OpenSessionComment prompt)
            => DataEntryConnectionTypeService.TouchLoginCredentials(connection, prompt);
    }
}
