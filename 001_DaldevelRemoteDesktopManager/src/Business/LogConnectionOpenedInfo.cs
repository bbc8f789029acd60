using System;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A session of an entry that was opened, to be written in the activity log; the ID of its
    /// log line is <see cref="ResultID"/>.
    /// </summary>
    public class LogConnectionOpenedInfo
    {
        public Guid ConnectionID { get; set; }

        public string ConnectionName { get; set; }

        public string Message { get; set; }

        public Guid? RepositoryID { get; set; }

        public Guid? ResultID { get; set; }

        public DateTime StartDateTime { get; set; } = DateTime.Now;

        public ConnectionLogEntity ToConnectionLogEntity() => new ConnectionLogEntity
        {
            ID = this.ResultID ?? Guid.Empty,
            ConnectionID = this.ConnectionID,
            ConnectionName = this.ConnectionName,
            RepositoryID = this.RepositoryID,
            Message = this.Message,
            CreationDate = this.StartDateTime,
            StartDateTime = this.StartDateTime,
            StartDateTimeUTC = this.StartDateTime.ToUniversalTime(),
        };
    }
}
