using System;
using System.IO;
using System.Linq;

namespace Daldevel.CreateDatabase
{
    /// <summary>
    /// Checks around the SQLite database files.
    /// </summary>
    public static class SQLiteHelper
    {
        private static readonly string[] NetworkFileSystems = { "nfs", "nfs4", "cifs", "smb3", "smbfs", "sshfs", "fuse.sshfs", "9p", "afs" };

        /// <summary>
        /// True when the file stands on a network share, read from the mount that holds it in
        /// /proc/mounts.
        /// </summary>
        public static bool IsNetworkDrive(string path)
        {
            if (!File.Exists("/proc/mounts"))
            {
                return false;
            }

            // The mount point that holds the path is the longest one the path starts with.
            var mount = File.ReadAllLines("/proc/mounts")
                .Select(line => line.Split(' '))
                .Where(parts => parts.Length > 2 && IsUnder(path, parts[1].Replace("\\040", " ")))
                .OrderByDescending(parts => parts[1].Length)
                .FirstOrDefault();

            return mount != null && NetworkFileSystems.Contains(mount[2]);
        }

        private static bool IsUnder(string path, string mountPoint)
            => mountPoint == "/" || path == mountPoint || path.StartsWith(mountPoint.TrimEnd('/') + "/", StringComparison.Ordinal);
    }
}
