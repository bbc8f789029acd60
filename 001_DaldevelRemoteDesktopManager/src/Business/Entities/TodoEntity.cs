using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// A task set on an entry, due on a date.
    /// </summary>
    [Serializable]
    public class TodoEntity
    {
        public Guid ConnectionID { get; set; }

        public DateTime? DueDate { get; set; }

        public Guid ID { get; set; }

        public string Name { get; set; }
    }
}
