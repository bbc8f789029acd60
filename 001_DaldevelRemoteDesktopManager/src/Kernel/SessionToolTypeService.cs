/*
 * Lists the session tool descriptors, built on first use of Descriptors and shared afterwards.
 * Find matches a type and sub-type against them, and GetTypeID builds a string ID from the same
 * pair.
 */
using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// The macro, script and tool types of the program.
    /// </summary>
    public class SessionToolTypeService
    {
        /// <summary>
        /// Lazy&lt;T&gt; is thread-safe by default, so the catalogue is created only once, even
        /// when first read from several threads.
        /// </summary>
        private static readonly Lazy<SessionToolConnectionTypeDescriptor[]> AllDescriptors = new Lazy<SessionToolConnectionTypeDescriptor[]>(DescriptorCatalog.CreateAll<SessionToolConnectionTypeDescriptor>);

        public static SessionToolConnectionTypeDescriptor[] Descriptors => AllDescriptors.Value;

        /// <summary>
        /// The first descriptor that claims the type wins; null when none does.
        /// </summary>
        public static SessionToolConnectionTypeDescriptor Find(SessionToolConnectionType connectionType, string connectionSubType)
            => Descriptors.FirstOrDefault(descriptor => descriptor.IsOfType(connectionType, connectionSubType));

        /// <summary>
        /// "SessionTool.PSExec", or with a sub-type "SessionTool.PSExec.Sub".
        /// </summary>
        public static string GetTypeID(SessionToolConnectionType connectionType, string connectionSubType)
            => $"SessionTool.{connectionType}" + (string.IsNullOrEmpty(connectionSubType) ? string.Empty : "." + connectionSubType);
    }
}
