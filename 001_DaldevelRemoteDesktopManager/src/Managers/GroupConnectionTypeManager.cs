using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The kinds of folders of the program.
    /// </summary>
    static partial class GroupConnectionTypeManager
    {
        /// <summary>
        /// Built on first use and shared. Lazy's default mode builds it on one thread only.
        /// </summary>
        private static readonly Lazy<GroupConnectionTypeDescriptor[]> AllDescriptors = new Lazy<GroupConnectionTypeDescriptor[]>(DescriptorCatalog.CreateAll<GroupConnectionTypeDescriptor>);

        internal static GroupConnectionTypeDescriptor[] Descriptors => AllDescriptors.Value;

        /// <summary>
        /// The first match wins; null when no descriptor matches.
        /// </summary>
        internal static GroupConnectionTypeDescriptor Find(GroupConnectionType groupType, string connectionSubType)
            => Descriptors.FirstOrDefault(descriptor => descriptor.IsOfType(groupType, connectionSubType));
    }
}
