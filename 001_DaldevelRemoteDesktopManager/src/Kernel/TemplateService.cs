using System;
using System.IO;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Makes entries from the user's settings and templates. Templates are entries marked
    /// <see cref="Connection.IsTemplate"/>: those of the current data source, and the user's local
    /// templates kept in a file of the user's data folder.
    /// </summary>
    public class TemplateService
    {
        /// <summary>
        /// The file of the user's local templates.
        /// </summary>
        public static string LocalTemplatesFileName => Path.Combine(FileService.LocalApplicationDirectory, "LocalTemplates.xml");

        /// <summary>
        /// Local templates are kept beside every data source.
        /// </summary>
        public static bool IsLocalTemplateSupported => true;

        /// <summary>
        /// The templates of the current data source, then the local templates.
        /// </summary>
        public static Connection[] Templates
            => (DataSourceService.DataSource?.Engine.Connections ?? new Connection[0]).Where(c => c.IsTemplate).Concat(LoadLocalTemplates()).ToArray();

        /// <summary>
        /// A private-key entry holding the user's personal key from "my account settings".
        /// </summary>
        public static Connection CreateMyPersonalPrivateKey(bool prompt)
        {
            var settings = DataSourceService.UserSettings;
            var connection = new Connection { ConnectionType = ConnectionType.PrivateKey, Name = "My Personal Private Key" };
            connection.Credentials.CredentialType = CredentialResolverConnectionType.PrivateKey;
            connection.Credentials.PrivateKeyType = string.IsNullOrEmpty(settings.MyPersonalPrivateKeyData) ? PrivateKeyType.None : PrivateKeyType.Data;
            connection.Credentials.PrivateKeyData = settings.MyPersonalPrivateKeyData;
            connection.Credentials.PrivateKeyPassPhrase = settings.MyPersonalPrivateKeyPassPhrase;
            connection.Credentials.PrivateKeyOverrideUsername = settings.MyPersonalPrivateKeyUsername;
            return connection;
        }

        /// <summary>
        /// Copies onto <paramref name="destination"/> the settings of <paramref name="source"/> the
        /// flags name: host (through each side's type), user name, domain, password, description,
        /// folder, VPN settings and information fields. The program keeps no custom images of
        /// entries, so <paramref name="applyCustomImage"/> has nothing to copy.
        /// </summary>
        public static void ApplySpecificSettingsToTemplate(Connection destination, Connection source, bool applyHost, bool applyUsername, bool applyDomain, bool applyPassword, bool applyDescription, bool applyGroup, bool applyVPN, bool applyInformation, bool applyCustomImage)
        {
            var destinationType = ConnectionTypeService.Find(destination);
            if (applyHost)
            {
                var host = ConnectionTypeService.GetHost(source);
                if (destinationType != null)
                {
                    destinationType.SetHost(destination, host);
                }
                else
                {
                    destination.Host = host;
                }
            }

            if (applyUsername)
            {
                var userName = ConnectionTypeService.GetHostUserName(source, false);
                if (destinationType != null)
                {
                    destinationType.SetHostUserName(destination, userName);
                }
                else
                {
                    destination.HostUserName = userName;
                }
            }

            if (applyDomain)
            {
                var domain = ConnectionTypeService.GetHostDomain(source, false);
                if (destinationType != null)
                {
                    destinationType.SetHostDomain(destination, domain);
                }
                else
                {
                    destination.HostDomain = domain;
                }
            }

            if (applyPassword)
            {
                var password = ConnectionTypeService.GetHostPassword(source, false);
                if (destinationType == null || !destinationType.SetHostPassword(destination, password))
                {
                    destination.HostPassword = password;
                }
            }

            if (applyDescription)
            {
                destination.Description = source.Description;
            }

            if (applyGroup)
            {
                destination.Group = source.Group;
            }

            if (applyVPN)
            {
                destination.VPN = source.Copy().VPN;
            }

            if (applyInformation)
            {
                destination.MetaInformation = source.Copy().MetaInformation;
            }
        }

        /// <summary>
        /// A new folder of the kind given, in <paramref name="currentGroup"/>. When the program has
        /// no such kind of folder: null with <paramref name="allowNull"/>, else a plain folder.
        /// </summary>
        public static Connection CreateDefaultTypeTemplate(GroupConnectionType connectionType, string connectionSubType, bool allowNull, string currentGroup)
        {
            var known = GroupConnectionTypeManager.Find(connectionType, connectionSubType) != null;
            if (!known && allowNull)
            {
                return null;
            }

            var connection = new Connection { ConnectionType = ConnectionType.Group, Group = currentGroup };
            if (known)
            {
                connection.GroupDetails.GroupType = connectionType;
                connection.GroupDetails.ConnectionSubType = connectionSubType;
            }

            return connection;
        }

        /// <summary>
        /// A new entry made from the template: a copy with its own ID that is no template, named
        /// after the template only when the template keeps its name on use. An unknown template
        /// gives a blank entry with <paramref name="allowEmpty"/>, else null.
        /// </summary>
        public static Connection CreateFromTemplate(string id, bool allowEmpty)
        {
            var template = FindTemplate(id);
            if (template == null)
            {
                return allowEmpty ? new Connection() : null;
            }

            var connection = template.Clone(false);
            connection.IsTemplate = false;
            connection.LocalTemplate = false;
            connection.CreatedBy = null;
            if (!template.Template.KeepTemplateNameOnUse)
            {
                connection.Name = string.Empty;
            }

            return connection;
        }

        /// <summary>
        /// The template with this ID, in the data source or among the local templates; null when
        /// there is none.
        /// </summary>
        public static Connection FindTemplate(string id)
            => Templates.FirstOrDefault(template => string.Equals(template.ID.ToString(), id, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// The user's local templates; none when the file does not exist yet.
        /// </summary>
        public static Connection[] LoadLocalTemplates()
        {
            if (!File.Exists(LocalTemplatesFileName))
            {
                return new Connection[0];
            }

            var templates = SerializationManager.LoadObjectFromFile<Connection[]>(LocalTemplatesFileName) ?? new Connection[0];
            foreach (var template in templates)
            {
                template.IsTemplate = true;
                template.LocalTemplate = true;
            }

            return templates;
        }

        /// <summary>
        /// Adds the template to the local templates, or replaces the one with its ID.
        /// </summary>
        public static void SaveLocalTemplate(Connection template)
        {
            template.IsTemplate = true;
            template.LocalTemplate = true;
            var templates = LoadLocalTemplates().Where(t => t.ID != template.ID).Concat(new[] { template }).ToArray();
            SerializationManager.SaveObjectToFile(templates, LocalTemplatesFileName);
        }

        /// <summary>
        /// Removes the template with this ID from the local templates.
        /// </summary>
        public static void DeleteLocalTemplate(Guid id)
        {
            SerializationManager.SaveObjectToFile(LoadLocalTemplates().Where(t => t.ID != id).ToArray(), LocalTemplatesFileName);
        }

        /// <summary>
        /// The template a host entered for a quick connection is opened with, among the templates
        /// given and, with <paramref name="allowLocalTemplates"/>, the local templates offered for
        /// host entries: the only one, or the one the user picks; null when there is none or the
        /// user cancels.
        /// </summary>
        public static Connection SelectHostConnectorTemplate(Guid[] templatesID, bool allowLocalTemplates)
        {
            var candidates = Templates
                .Where(t => (templatesID ?? new Guid[0]).Contains(t.ID) || (allowLocalTemplates && t.LocalTemplate && t.Template.UseInHostEntry))
                .ToArray();
            if (candidates.Length <= 1)
            {
                return candidates.FirstOrDefault();
            }

            return UIService.SelectTemplate(candidates);
        }
    }
}
