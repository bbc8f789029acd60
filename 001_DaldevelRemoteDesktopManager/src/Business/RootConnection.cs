using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings a data source keeps on its root entry.
    /// </summary>
    [Serializable]
    public class RootConnection
    {
        /// <summary>
        /// How many migration steps the entries of the data source went through.
        /// </summary>
        public int DataVersion { get; set; }

        public bool AllowClearPasswordHistory { get; set; }

        public bool AllowDataEntryMultiSelect { get; set; }

        public bool AllowInformationNote { get; set; }

        /// <summary>
        /// Descriptions may be written as rich text.
        /// </summary>
        public bool AllowRTF { get; set; }

        /// <summary>
        /// The headers of the tree columns that show the custom fields 1 to 3.
        /// </summary>
        public string TreeViewCustomField1ColumnLabel { get; set; } = string.Empty;

        public string TreeViewCustomField2ColumnLabel { get; set; } = string.Empty;

        public string TreeViewCustomField3ColumnLabel { get; set; } = string.Empty;
    }
}
