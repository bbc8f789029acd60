using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using Daldevel.Cryptography;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Import and export of entries.
    /// </summary>
    public static class ImportExportService
    {
        private const uint MasterKeyIterations = 10000;

        /// <summary>
        /// The entry of a remote desktop (.rdp) file: its address (host and port), user and domain.
        /// </summary>
        public static Connection BuildRDPConnection(string rdpContent)
        {
            var settings = (rdpContent ?? string.Empty).Split('\n')
                .Select(line => line.Trim().Split(new[] { ':' }, 3))
                .Where(parts => parts.Length == 3)
                .GroupBy(parts => parts[0].ToLowerInvariant())
                .ToDictionary(group => group.Key, group => group.First()[2]);
            settings.TryGetValue("full address", out var address);
            settings.TryGetValue("username", out var userName);
            settings.TryGetValue("domain", out var domain);
            var connection = new Connection { ConnectionType = ConnectionType.RDPConfigured };
            var port = BusinessManager.HelperService.ExtractPort(address ?? string.Empty, -1);
            connection.Host = BusinessManager.HelperService.TrimPort(address ?? string.Empty);
            connection.HostPort = port > 0 ? port : 0;
            connection.Name = connection.Host;
            if (userName != null && userName.Contains('\\') && string.IsNullOrEmpty(domain))
            {
                domain = userName.Substring(0, userName.IndexOf('\\'));
                userName = userName.Substring(userName.IndexOf('\\') + 1);
            }

            connection.HostUserName = userName;
            connection.HostDomain = domain;
            return connection;
        }

        public static void ExportToRDMFile(string fileName, Connection[] connections, bool includeCredentials, bool includeAttachments, bool logExport, bool includeRelated, SecureString masterKey, bool removeAllGroups, bool includeSecurityGroups, bool excludeShortcuts, SerializationFormat serializationFormat, RDMExportVersion version)
            => File.WriteAllText(fileName, ExportToRDMString(connections, includeCredentials, includeAttachments, logExport, includeRelated, masterKey, removeAllGroups, includeSecurityGroups, excludeShortcuts, false, serializationFormat, version), Encoding.UTF8);

        /// <summary>
        /// The .rdm export of copies of the entries: with the entries they use (credential and
        /// private key entries) when <paramref name="includeRelated"/>, without shortcuts when
        /// asked, with every password removed unless <paramref name="includeCredentials"/>, out of
        /// their folders with <paramref name="removeAllGroups"/>, and encrypted with the master
        /// key when one is given. The entries have no attachments or security groups of their own
        /// here, so there are none to add.
        /// </summary>
        public static string ExportToRDMString(Connection[] connections, bool includeCredentials, bool includeAttachments, bool logExport, bool includeRelated, SecureString masterKey, bool removeAllGroups, bool includeSecurityGroups, bool excludeShortcuts, bool showWaitProgress, SerializationFormat serializationFormat, RDMExportVersion version)
        {
            var exported = connections.ToList();
            if (includeRelated)
            {
                var engine = EngineCurrencyManager.DataSourceEngine;
                var related = exported.SelectMany(c => new[] { c.CredentialConnectionID, c.PrivateKeyConnectionID })
                    .Select(id => engine?.FindConnection(id))
                    .Where(c => c != null && exported.All(e => e.ID != c.ID))
                    .GroupBy(c => c.ID)
                    .Select(g => g.First())
                    .ToList();
                exported.AddRange(related);
            }

            var copies = exported.Where(c => !excludeShortcuts || c.ConnectionType != ConnectionType.Shortcut).Select(c => c.Copy()).ToArray();
            foreach (var copy in copies)
            {
                if (!includeCredentials)
                {
                    RemovePasswords(copy);
                }

                if (removeAllGroups)
                {
                    copy.Group = string.Empty;
                }
            }

            var document = new RDMExportDocument { Version = version, Connections = copies };
            var content = SerializationManager.SaveObjectToString(document);
            var key = StringUtils.SecureStringToString(masterKey);
            if (!string.IsNullOrEmpty(key))
            {
                content = SerializationManager.SaveObjectToString(new RDMExportDocument { Version = version, Data = Managed.EncryptWithPasswordAsBase64String(Encoding.UTF8.GetBytes(content), key, MasterKeyIterations) });
            }

            if (logExport)
            {
                LogManager.LogDebug($"Exported {copies.Length} entries.");
            }

            return content;
        }

        /// <summary>
        /// The entries of an .rdm file; a protected file needs its master key, and a wrong one throws
        /// a <see cref="CryptographicException"/>.
        /// </summary>
        public static Connection[] ReadConnectionsFromRDMFile(string fileName, string masterkey)
        {
            var content = File.ReadAllText(fileName);
            var document = SerializationManager.LoadObjectFromString<RDMExportDocument>(content);
            if (!string.IsNullOrEmpty(document.Data))
            {
                var data = Unprotect(content, masterkey);
                try
                {
                    document = SerializationManager.LoadObjectFromString<RDMExportDocument>(data);
                }
                catch (InvalidOperationException)
                {
                    // A wrong key may still give valid padding; what it decrypts is then no document.
                    throw new CryptographicException("The master key is not valid.");
                }
            }

            return document.Connections ?? Array.Empty<Connection>();
        }

        /// <summary>
        /// The export document inside a protected .rdm content; a wrong master key throws.
        /// </summary>
        public static string Unprotect(string content, string masterKey)
        {
            var document = SerializationManager.LoadObjectFromString<RDMExportDocument>(content);
            return string.IsNullOrEmpty(document.Data) ? content : Encoding.UTF8.GetString(Managed.DecryptWithPassword(document.Data, masterKey ?? string.Empty, MasterKeyIterations));
        }

        /// <summary>
        /// Clears every text named as a password, in the entry and its settings objects.
        /// </summary>
        private static void RemovePasswords(object value, int depth = 0)
        {
            if (value == null || depth > 3)
            {
                return;
            }

            foreach (var property in value.GetType().GetProperties().Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0))
            {
                if (property.PropertyType == typeof(string) && property.Name.Contains("Password"))
                {
                    property.SetValue(value, null);
                }
                else if (property.PropertyType.Namespace == typeof(Connection).Namespace && property.PropertyType.IsClass && property.PropertyType != typeof(Connection))
                {
                    RemovePasswords(property.GetValue(value), depth + 1);
                }
                else if (property.PropertyType.IsArray && property.PropertyType.GetElementType().Namespace == typeof(Connection).Namespace && property.PropertyType.GetElementType() != typeof(Connection))
                {
                    foreach (var item in (IEnumerable)property.GetValue(value) ?? Array.Empty<object>())
                    {
                        RemovePasswords(item, depth + 1);
                    }
                }
            }
        }
        /// <summary>
        /// The entries of the current data source an imported entry may already be: those on one
        /// of the hosts (case ignored), as "Folder\Name" joined with ", ". Empty when there are
        /// none.
        /// </summary>
        public static string ExistList(params string[] hosts)
        {
            var connections = EngineCurrencyManager.DataSourceEngine?.Connections;
            if (connections == null)
            {
                return string.Empty;
            }

            return string.Join(", ", connections
                .Where(connection => hosts.Any(host => !string.IsNullOrWhiteSpace(host) && string.Equals(connection.Host, host, StringComparison.OrdinalIgnoreCase)))
                .Select(connection => string.IsNullOrEmpty(connection.Group) ? connection.Name : connection.Group + "\\" + connection.Name));
        }
    }
}
