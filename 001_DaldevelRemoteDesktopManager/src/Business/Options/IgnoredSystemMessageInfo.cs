using System;

namespace Daldevel.RemoteDesktopManager.Business.Options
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
    }
}
