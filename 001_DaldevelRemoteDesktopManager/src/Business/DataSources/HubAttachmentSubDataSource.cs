 /*
  * Sends attachment operations for entries of a hub data source to DaldevelHubDataSourceManager.
  * Each call is addressed by the parent data source ID, a repository GUID, the entry ID and, where
  * needed, the attachment ID. When only an entry ID is known, the repository GUID comes from the
  * entry's RepositoryID, found through the engine's connection lookup. Public and private
  * attachments come back in one server list, and each method tells them apart by IsPrivate and by
  * comparing PrivateSubType with a PrivateAttachmentType name. Every ApiException is passed to the
  * parent when it implements IHubApiExceptionHandler, and the method then returns an empty or null
  * result.
  */
 using Daldevel.Hub.Clients;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;
using System;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class HubAttachmentSubDataSource : AttachmentSubDataSource
    {
        public override bool IsAttachmentHistorySupported => false;

        public override bool IsPrivateAttachmentSupported => true;

        public override bool IsSupported => true;

        public override bool IsUpdateSupported => true;

        public override void DeleteAttachment(AttachmentItem attachmentItem)
        {
            var dataSourceID = Parent.ID;
            // The engine must find the entry, and the entry must carry a GUID RepositoryID.
            // Otherwise the lookup or Guid.Parse throws here, before the try block, so the
            // parent's handler never sees that failure.
            var repositoryID = Guid.Parse(GetConnectionFromID(attachmentItem.ConnectionID).RepositoryID);

            try
            {
                DaldevelHubDataSourceManager.DeleteAttachment(dataSourceID, repositoryID, attachmentItem.ConnectionID, attachmentItem.ID);
            }
            catch (ApiException exception)
            {
                HandleApiException(exception);
            }
        }

        public override void DeleteAttachments(Connection connection, object transaction)
        {
            var dataSourceID = Parent.ID;
            var repositoryID = Guid.Parse(connection.RepositoryID);

            try
            {
                // The attachments are deleted one request at a time. If one delete throws, the
                // loop stops there, later attachments stay on the server, and the handler is
                // called once.
                var attachments = DaldevelHubDataSourceManager.GetAttachments(dataSourceID, repositoryID, connection.ID);

                attachments.ForEach(attachmentToDelete =>
                {
                    DaldevelHubDataSourceManager.DeleteAttachment(dataSourceID, repositoryID, connection.ID, attachmentToDelete.ID);
                });
            }
            catch (ApiException exception)
            {
                HandleApiException(exception);
            }
        }

        public override SortableBindingList<AttachmentItem> GetAttachments(Connection connection)
        {
            var dataSourceID = Parent.ID;
            // A missing or empty RepositoryID becomes Guid.Empty, which returns an empty list
            // below without any server call. A non-empty value that is not a GUID still throws.
            var repositoryID = string.IsNullOrEmpty(connection.RepositoryID) ? Guid.Empty : Guid.Parse(connection.RepositoryID);
            var nullGuid = Guid.Empty;

            if (nullGuid.Equals(repositoryID))
            {
                return new SortableBindingList<AttachmentItem>();
            }

            try
            {
                var attachments = DaldevelHubDataSourceManager.GetAttachments(dataSourceID, repositoryID, connection.ID);

                // Only public attachments are listed here. Private ones are reached through
                // GetPrivateAttachments or GetEmbeddedAttachment.
                return new SortableBindingList<AttachmentItem>(attachments.Where(a => !a.IsPrivate).ToList());
            }
            catch (ApiException exception)
            {
                HandleApiException(exception);
                return new SortableBindingList<AttachmentItem>();
            }
        }

        public override byte[] GetDocument(AttachmentItem attachmentItem, bool officeCacheSync = false)
        {
            var dataSourceID = Parent.ID;
            var repositoryID = Guid.Parse(GetConnectionFromID(attachmentItem.ConnectionID).RepositoryID);

            try
            {
                return DaldevelHubDataSourceManager.GetAttachmentContent(dataSourceID, repositoryID, attachmentItem.ConnectionID, attachmentItem.ID);
            }
            catch (ApiException exception)
            {
                // A 404 gives an empty array and skips the handler. Any other API failure goes to
                // the handler and returns null, so callers can tell "no content" apart from an
                // error.
                if (exception.StatusCode == 404)
                {
                    return Array.Empty<byte>();
                }

                HandleApiException(exception);
                return null;
            }
        }

        public override AttachmentItem GetEmbeddedAttachment(string connectionID, PrivateAttachmentType privateSubType, bool officeCacheSync = false)
        {
            var dataSourceID = Parent.ID;
            // The string must be a GUID, or Guid.Parse throws before the lookup. An entry the
            // engine cannot find returns null without a server call.
            var cxnID = Guid.Parse(connectionID);
            var connection = GetConnectionFromID(cxnID);

            if (connection is null)
            {
                return null;
            }

            var repositoryID = Guid.Parse(connection.RepositoryID);

            var privateSubTypeAsString = Enum.GetName(typeof(PrivateAttachmentType), privateSubType);
            // PrivateAttachmentType.Attachment is matched against an empty PrivateSubType. Every
            // other subtype is matched against its enum member name.
            privateSubTypeAsString = privateSubType == PrivateAttachmentType.Attachment ? string.Empty : privateSubTypeAsString;

            try
            {
                var attachments = DaldevelHubDataSourceManager.GetAttachments(dataSourceID, repositoryID, cxnID);
                // Only the first private attachment of that subtype in server order is returned,
                // or null when none matches.
                var attachment = attachments.FirstOrDefault(attachment => attachment.IsPrivate && attachment.PrivateSubType.Equals(privateSubTypeAsString));

                return attachment;
            }
            catch (ApiException exception)
            {
                HandleApiException(exception);
                return null;
            }
        }

        /// <summary>
        /// The last private attachment of the given subtype (a PrivateAttachmentType name); null
        /// when the entry has none.
        /// </summary>
        public override AttachmentItem GetLastPrivateAttachment(Connection connection, string privateSubType)
        {
            // Enum.Parse throws ArgumentException when the string is not a PrivateAttachmentType
            // member name, because the match is case-sensitive. "Last" means last in the order the
            // server returned.
            var privateAttachments = GetPrivateAttachments(connection, Enum.Parse<PrivateAttachmentType>(privateSubType));
            var privateAttachment = privateAttachments.LastOrDefault();

            return privateAttachment;
        }

        public override SortableBindingList<AttachmentItem> GetPrivateAttachments(Connection connection, PrivateAttachmentType privateSubType)
        {
            var dataSourceID = Parent.ID;
            var repositoryID = Guid.Parse(connection.RepositoryID);

            // Here every subtype, Attachment included, is matched by its enum name. A value
            // outside the enum gives a null name, which matches nothing and yields an empty list.
            var privateSubTypeAsString = Enum.GetName(typeof(PrivateAttachmentType), privateSubType);

            try
            {
                var attachments = DaldevelHubDataSourceManager.GetAttachments(dataSourceID, repositoryID, connection.ID);
                var privateAttachments = attachments.Where(a => a.IsPrivate && a.PrivateSubType.Equals(privateSubTypeAsString)).ToList();

                return new SortableBindingList<AttachmentItem>(privateAttachments);
            }
            catch (ApiException exception)
            {
                HandleApiException(exception);
                return new SortableBindingList<AttachmentItem>();
            }
        }

        public override void SaveAttachment(AttachmentItem attachmentItem)
        {
            // Saves under the item's own Filename and passes null as the content bytes.
            SaveAttachment(attachmentItem, attachmentItem.Filename, null);
        }

        public override void SaveAttachment(AttachmentItem attachmentItem, string fileName, byte[] data)
        {
            var dataSourceID = Parent.ID;
            var cxn = GetConnectionFromID(attachmentItem.ConnectionID);
            // When the entry is not found or has no RepositoryID, the current data source's
            // repository is used instead. In either case the value must parse as a GUID.
            var currentDataSource = string.IsNullOrEmpty(cxn?.RepositoryID) ? DataSourceManager.GetCurrentDataSource().RepositoryID : cxn.RepositoryID;
            var repositoryID = Guid.Parse(currentDataSource);

            try
            {
                DaldevelHubDataSourceManager.SaveAttachment(dataSourceID, repositoryID, attachmentItem.ConnectionID, attachmentItem.ID, attachmentItem, fileName, data);
            }
            catch (ApiException exception)
            {
                HandleApiException(exception);
            }
        }

        public override void UpdateAttachment(AttachmentItem attachmentItem, string filename, byte[] nullableBytes, string attachmentPath)
        {
            // The bytes are read from attachmentPath, and that path, not filename, becomes the
            // saved file name. The filename and nullableBytes arguments are not used.
            var bytes = FileUtils.ReadAllBytes(attachmentPath);

            SaveAttachment(attachmentItem, attachmentPath, bytes);
        }

        private Connection GetConnectionFromID(Guid connectionID)
        {
            // Looks the entry up in the engine's loaded data, passing null as the second argument.
            // The attachment methods rely on the result for the entry's RepositoryID.
            return EngineCurrencyManager.DataSourceEngine.FindConnection(connectionID, null);
        }

        private void HandleApiException(ApiException e)
        {
            // When the parent does not implement IHubApiExceptionHandler, the exception is dropped
            // silently. The caller still gets its fallback result.
            if (Parent is IHubApiExceptionHandler handler)
            {
                handler.HandleApiException(e);
            }
        }
    }
}
