using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A report the program can make: its ID, its name and the resource its template is in.
    /// </summary>
    public class ReportDescriptor
    {
        public ReportDescriptor(Guid id, string name, string resourceName)
        {
            this.ID = id;
            this.Name = name;
            this.ResourceName = resourceName;
        }

        public Guid ID { get; }

        public string Name { get; }

        public string ResourceName { get; }
    }
}
