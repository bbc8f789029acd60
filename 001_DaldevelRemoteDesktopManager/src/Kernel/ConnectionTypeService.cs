using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// The session types of the program, each with the connector descriptor that opens and shows
    /// its entries, and the host, credential and key fields of an entry read through its type.
    /// </summary>
    public class ConnectionTypeService
    {
        /// <summary>
        /// Connector descriptors whose type descriptor is not named after them.
        /// </summary>
        private static readonly Dictionary<string, Type> ConnectorTypeExceptions = new Dictionary<string, Type>
        {
            { nameof(DataEntryConnectorDescriptor), typeof(DataConnectionTypeDescriptor) },
            { nameof(GroupConnectorDescriptor), typeof(FolderConnectionTypeDescriptor) },
            { nameof(ConnectionDocumentConnectorDescriptor), typeof(DocumentConnectionTypeDescriptor) },
            { nameof(ConnectionSyncConnectorDescriptor), typeof(SyncConnectionTypeDescriptor) },
        };

        private static readonly Lazy<Dictionary<ConnectionTypeDescriptor, ConnectionConnectorDescriptor>> Registry = new Lazy<Dictionary<ConnectionTypeDescriptor, ConnectionConnectorDescriptor>>(CreateRegistry);

        /// <summary>
        /// The types a new entry may have: the Free edition does not offer the types excluded from
        /// it.
        /// </summary>
        public static ConnectionTypeDescriptor[] AvailableDescriptors
            => Descriptors.Where(descriptor => !(descriptor.IsExcludedFromFree && RegistrationService.IsFreeEdition)).ToArray();

        public static ConnectionConnectorDescriptor[] ConnectorDescriptors => Registry.Value.Values.ToArray();

        public static ConnectionTypeDescriptor[] Descriptors => Registry.Value.Keys.ToArray();

        /// <summary>
        /// The type of the entry, or null when the program has none for it.
        /// </summary>
        public static ConnectionTypeDescriptor Find(Connection connection)
            => connection == null ? null : Find(connection.ConnectionType);

        public static ConnectionTypeDescriptor Find(ConnectionType connectionType, string connectionSubType = null)
            => Descriptors.FirstOrDefault(descriptor => descriptor.IsOfType(connectionType, connectionSubType))
               ?? Descriptors.FirstOrDefault(descriptor => descriptor.ConnectionType == connectionType);

        /// <summary>
        /// The connector descriptor of the entry's type, or null when the program has no type for it.
        /// </summary>
        public static ConnectionConnectorDescriptor FindConnectorDescriptor(Connection connection)
        {
            var descriptor = Find(connection);
            return descriptor == null ? null : Registry.Value[descriptor];
        }

        /// <summary>
        /// Where the program of one of the type's supported applications is installed; null for an
        /// application the type does not support or that has no registered path.
        /// </summary>
        public static InstallationPathInfo FindInstallationPathInfo(ConnectionTypeDescriptor descriptor, string applicationName)
            => descriptor.SupportedApplications.Contains(applicationName)
                ? descriptor.InstallationPathInfoList.FirstOrDefault(info => info.ApplicationName == applicationName)
                : null;

        public static int GetDefaultPort(Connection connection) => Find(connection)?.GetDefaultPort(connection) ?? -1;

        public static string GetHost(Connection connection) => Find(connection)?.GetHost(connection) ?? connection?.Host;

        /// <summary>
        /// With <paramref name="resolving"/> the variables in the value are expanded.
        /// </summary>
        public static string GetHostDomain(Connection connection, bool resolving = true)
            => Resolve(Find(connection)?.GetHostDomain(connection) ?? connection?.HostDomain, resolving);

        /// <summary>
        /// The passwords of the entry are first resolved by the current data source, which may
        /// keep them encrypted until they are used (a hub does).
        /// </summary>
        public static string GetHostPassword(Connection connection, bool resolving = true)
        {
            if (connection != null)
            {
                ConnectionService.DataSource?.ResolvePasswords(connection);
            }

            return Resolve(Find(connection)?.GetHostPassword(connection, resolving) ?? connection?.HostPassword, resolving);
        }

        public static string GetHostUserName(Connection connection, bool resolving = true)
            => Resolve(Find(connection)?.GetHostUserName(connection) ?? connection?.HostUserName, resolving);

        public static string GetHostWithPort(Connection connection) => Find(connection)?.GetHostWithPort(connection) ?? connection?.Host;

        /// <summary>
        /// The key of a private-key entry, or the key an entry of another type keeps; with
        /// <paramref name="prepare"/> the type first fetches the key the entry points to.
        /// </summary>
        public static DataPrivateKey GetPrivateKey(Connection connection, bool prepare)
        {
            if (connection == null)
            {
                return null;
            }

            if (connection.ConnectionType == ConnectionType.PrivateKey)
            {
                return connection.Credentials.PrivateKeyType == PrivateKeyType.None
                    ? null
                    : new DataPrivateKey { PrivateKeyType = connection.Credentials.PrivateKeyType, PrivateKeyData = connection.Credentials.PrivateKeyData };
            }

            var descriptor = Find(connection);
            if (prepare)
            {
                descriptor?.PreparePrivateKey(connection);
            }

            return descriptor?.GetPrivateKey(connection);
        }

        public static void SetPrivateKey(Connection connection, DataPrivateKey dataPrivateKey)
        {
            if (connection?.ConnectionType == ConnectionType.PrivateKey)
            {
                connection.Credentials.PrivateKeyType = dataPrivateKey?.PrivateKeyType ?? PrivateKeyType.None;
                connection.Credentials.PrivateKeyData = dataPrivateKey?.PrivateKeyData;
                return;
            }

            Find(connection)?.SetPrivateKey(connection, dataPrivateKey);
        }

        /// <summary>
        /// Each type with its connector: the connector class named after the type
        /// (XConnectionConnectorDescriptor for XConnectionTypeDescriptor), else the plain one.
        /// </summary>
        private static Dictionary<ConnectionTypeDescriptor, ConnectionConnectorDescriptor> CreateRegistry()
        {
            var connectorTypes = typeof(ConnectionConnectorDescriptor).Assembly.GetTypes()
                .Where(type => typeof(ConnectionConnectorDescriptor).IsAssignableFrom(type) && !type.IsAbstract)
                .ToDictionary(GetTypeDescriptorName, type => type);

            var registry = new Dictionary<ConnectionTypeDescriptor, ConnectionConnectorDescriptor>();
            foreach (var descriptor in DescriptorCatalog.CreateAll<ConnectionTypeDescriptor>())
            {
                var connector = connectorTypes.TryGetValue(descriptor.GetType().Name, out var connectorType)
                    ? (ConnectionConnectorDescriptor)Activator.CreateInstance(connectorType)
                    : new ConnectionConnectorDescriptor();
                connector.Descriptor = descriptor;
                registry.Add(descriptor, connector);
            }

            return registry;
        }

        private static string GetTypeDescriptorName(Type connectorType)
        {
            if (ConnectorTypeExceptions.TryGetValue(connectorType.Name, out var descriptorType))
            {
                return descriptorType.Name;
            }

            var stem = connectorType.Name.Substring(0, connectorType.Name.Length - "ConnectorDescriptor".Length);
            return stem.EndsWith("Connection", StringComparison.Ordinal) ? stem + "TypeDescriptor" : stem + "ConnectionTypeDescriptor";
        }

        private static string Resolve(string value, bool resolving) => resolving ? VariableManager.ExpandVariables(value) : value;
    }
}
