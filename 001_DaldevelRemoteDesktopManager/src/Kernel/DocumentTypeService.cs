/*
 * Holds the document-type descriptors, built once from DescriptorCatalog on first use, and picks
 * the first one whose IsOfType accepts a document type and subtype; the interface method forwards
 * to the static Find, so both routes give the same answer.
 */
using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// The document types of the program.
    /// </summary>
    public partial class DocumentTypeService : IBaseConnectionTypeService<DocumentConnectionType, DocumentTypeDescriptor>
    {
        /// <summary>
        /// Lazy defers the reflection scan until Descriptors is first read, and then reuses the
        /// array.
        /// </summary>
        private static readonly Lazy<DocumentTypeDescriptor[]> AllDescriptors = new Lazy<DocumentTypeDescriptor[]>(DescriptorCatalog.CreateAll<DocumentTypeDescriptor>);

        public static DocumentTypeDescriptor[] Descriptors => AllDescriptors.Value;

        /// <summary>
        /// The registry as a service object.
        /// </summary>
        public static DocumentTypeService Instance { get; } = new DocumentTypeService();

        /// <summary>
        /// The catalog orders descriptors by class name, so when several match, the first by
        /// ordinal name wins; null when none matches.
        /// </summary>
        public static DocumentTypeDescriptor Find(DocumentConnectionType documentType, string connectionSubType)
            => Descriptors.FirstOrDefault(descriptor => descriptor.IsOfType(documentType, connectionSubType));

        DocumentTypeDescriptor IBaseConnectionTypeService<DocumentConnectionType, DocumentTypeDescriptor>.Find(DocumentConnectionType connectionType, string connectionSubType)
            => Find(connectionType, connectionSubType);
    }
}
