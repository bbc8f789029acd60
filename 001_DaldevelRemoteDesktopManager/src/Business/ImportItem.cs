namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// An item offered for import: what the list shows of it and the entry it brings
    /// (<see cref="Tag"/>).
    /// </summary>
    public class ImportItem
    {
        public string Name { get; set; }

        public string Group { get; set; }

        public string Host { get; set; }

        /// <summary>
        /// The entries of the current data source the item may already be, as a text; empty when
        /// there are none.
        /// </summary>
        public string ExistList { get; set; }

        /// <summary>
        /// The entry to import.
        /// </summary>
        public object Tag { get; set; }
    }
}
