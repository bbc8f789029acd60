/*
 * Builds the contact type descriptors once, on first use, and finds one by its contact type.
 */
using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// The contact types of the program.
    /// </summary>
    public class ContactTypeService
    {
        /// <summary>
        /// Lazy defers CreateAll until Descriptors is first read, and by default runs it only once.
        /// </summary>
        private static readonly Lazy<ContactTypeDescriptor[]> AllDescriptors = new Lazy<ContactTypeDescriptor[]>(DescriptorCatalog.CreateAll<ContactTypeDescriptor>);

        public static ContactTypeDescriptor[] Descriptors => AllDescriptors.Value;

        /// <summary>
        /// The first descriptor of that contact type, or null when none matches.
        /// </summary>
        public static ContactTypeDescriptor Find(ContactConnectionType contactType)
            => Descriptors.FirstOrDefault(descriptor => descriptor.ContactType == contactType);
    }
}
