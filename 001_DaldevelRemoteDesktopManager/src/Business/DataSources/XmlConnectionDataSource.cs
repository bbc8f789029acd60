/*
 * Keeps entries as one serialized Connection array in the file at FileName. Saving or deleting
 * reads the whole array through GetConnections, edits it as a list, then writes it all back
 * through Write. A missing file reads as no entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Entries kept in one XML file, rewritten whole on each change.
    /// </summary>
    [Serializable]
    public class XmlConnectionDataSource : BaseConnectionDataSource
    {
        public override DataSourceType DataSourceType => DataSourceType.XML;

        /// <summary>
        /// The path of the XML file.
        /// </summary>
        public string FileName { get; set; }

        public override bool DeleteConnection(Connection connection)
        {
            var connections = this.GetConnections().ToList();
            // Removes every entry with that ID, so duplicates go together; the file is rewritten
            // even when nothing matched.
            var deleted = connections.RemoveAll(c => c.ID == connection.ID) > 0;
            this.Write(connections);
            return deleted;
        }

        public override Connection[] GetConnections()
            => File.Exists(this.FileName) ? SerializationManager.LoadObjectFromFile<Connection[]>(this.FileName) : Array.Empty<Connection>();

        public override bool? SaveConnection(Connection connection)
        {
            var connections = this.GetConnections().ToList();
            var index = connections.FindIndex(c => c.ID == connection.ID);
            if (index >= 0)
            {
                connections[index] = connection;
            }
            else
            {
                connections.Add(connection);
            }

            this.Write(connections);
            // True when the entry was added, false when it replaced one with the same ID; never
            // null here.
            return index < 0;
        }

        private void Write(List<Connection> connections)
        {
            // The path is made full first, so a bare file name still gives a directory to create.
            var directory = Path.GetDirectoryName(Path.GetFullPath(this.FileName));
            Directory.CreateDirectory(directory);
            SerializationManager.SaveObjectToFile(connections.ToArray(), this.FileName);
        }
    }
}
