namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The files of a local SQLite data source, kept in its database beside the entries.
    /// </summary>
    public class SQLiteAttachmentSubDataSource : AttachmentSubDataSource
    {
        private SQLiteConnectionDataSource DataSource => (SQLiteConnectionDataSource)this.Parent;

        public override bool IsSupported => true;

        public override byte[] GetDocumentData(Connection connection) => this.DataSource.ReadAttachment(connection.ID);

        public override bool SaveDocumentData(Connection connection, byte[] data)
        {
            this.DataSource.WriteAttachment(connection.ID, data);
            return true;
        }
    }
}
