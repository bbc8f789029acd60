/*
 * Exposes the synchronizer type descriptors, which DescriptorCatalog creates once, on the first
 * read of Descriptors, and which are then shared.
 */
using System;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// The synchronizer types of the program.
    /// </summary>
    public class SyncTypeService
    {
        private static readonly Lazy<SyncTypeDescriptor[]> AllDescriptors = new Lazy<SyncTypeDescriptor[]>(DescriptorCatalog.CreateAll<SyncTypeDescriptor>);

        public static SyncTypeDescriptor[] Descriptors => AllDescriptors.Value;
    }
}
