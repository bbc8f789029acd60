namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// An overview line shown as a table. Value is not shown; an empty Value drops the table like
    /// any empty line.
    /// </summary>
    public class OverviewTable : OverviewRow
    {
        public OverviewTable()
        {
            this.ClassName = "Table";
        }

        public string[] Headers { get; set; }

        public Entry[][] Rows { get; set; }

        /// <summary>
        /// One cell: plain text, bold text, or a secret shown like an <see cref="OverviewRowPassword"/>.
        /// </summary>
        public class Entry
        {
            public Entry(string value)
                : this(value, false)
            {
            }

            public Entry(string value, bool bold)
            {
                this.Value = value;
                this.Bold = bold;
            }

            public Entry(string value, string key, bool canReveal)
            {
                this.Value = value;
                this.Key = key;
                this.CanReveal = canReveal;
                this.IsPassword = true;
            }

            public bool Bold { get; }

            public bool CanReveal { get; }

            public bool IsPassword { get; }

            public string Key { get; }

            public string Value { get; }
        }
    }
}
