using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// A security group of a data source.
    /// </summary>
    [Serializable]
    public class GroupInfoEntity
    {
    }
}
