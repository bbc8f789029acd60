using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A system message that is no longer shown, named by its key.
    /// </summary>
    [Serializable]
    public class IgnoredSystemMessageInfo
    {
        public IgnoredSystemMessageInfo()
        {
        }

        public IgnoredSystemMessageInfo(string dbid)
        {
            this.DBID = dbid;
        }

        public string DBID { get; set; }

        /// <summary>
        /// What the message said when it was put aside, so a changed message shows again.
        /// </summary>
        public string Message { get; set; }
    }
}
