/*
 * Forms the base for data entry type descriptors: identity (type, sub type, names, style name),
 * type matching, and default export hooks that subclasses override for HTML, XML and CSV.
 * Subclasses register clipboard actions in their constructors through the protected list, which
 * callers see as an array snapshot. Shared helpers build encoded XML nodes, find the entry's type
 * record, resolve credentials for overviews, wrap protected HTML values and copy custom data to
 * the clipboard with a notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RemoteDesktopManager.PluginInterface;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;
using Daldevel.RemoteDesktopManager.Properties;
using System.Xml;
using System.Reflection;
using Daldevel.RemoteDesktopManager.Kernel;
using static Daldevel.Resources.UIResources;
using Daldevel.RemoteDesktopManager.Views;
using System.Threading.Tasks;
using Daldevel.RemoteDesktopManager.ScriptConsole;
using RemoteDesktopManager.AddOn;
using TaskStatus = RemoteDesktopManager.PluginInterface.TaskStatus;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Base class for all the data entry connections.
    /// </summary>
    /// <example>
    /// This sample shows how to create a new <c>DataEntryConnectionDescriptor</c>.
    /// <code>
    /// class FooConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    ///	{		
    ///     public FooConnectionTypeDescriptor() : base(BusinessResources.FooDescription, DataEntryConnectionType.Foo, SvgNames.Foo)
    ///     {
    ///         
    ///     }
    /// }
    /// </code>
    /// </example>
    [Obfuscation]
    public abstract class DataEntryConnectionTypeDescriptor : BaseConnectionTypeDescriptor, IConnectionTypeDescriptor
    {
		/// <summary>
		/// Owned by the descriptor and filled by subclass constructors. Outside code only gets
		/// copies through ClipboardCustomActions.
		/// </summary>
		private readonly List<ConnectionCustomAction> clipboardCustomActionList = new List<ConnectionCustomAction>();

		protected DataEntryConnectionTypeDescriptor(string name, DataEntryConnectionType connectionType, string svgName) : base(name, connectionType, null, null, svgName)
        {

        }

		public virtual DataEntryCategory Category => DataEntryCategory.Unknown;

		/// <summary>
		/// A new array is built on each read, so callers cannot change the registered actions.
		/// </summary>
		public ConnectionCustomAction[] ClipboardCustomActions => ClipboardCustomActionList.ToArray();

		/// <summary>
		/// Stored in the base TypeValue and cast back, so the base must only hold
		/// DataEntryConnectionType values for this descriptor.
		/// </summary>
		public DataEntryConnectionType ConnectionType { get => (DataEntryConnectionType)(TypeValue); protected set => TypeValue = value; }

		public virtual string HelpDescription
        {
            get
            {
                return "This entry is used to store a '" + Name + "' data entry.";
            }
        }

        /// <summary>
        /// Joins the enum name and sub type. For the Alarm type with no sub type this is "Alarm",
        /// since a null string concatenates as empty.
        /// </summary>
        public string HtmlStyleName { get => ConnectionType + SubType; }

        public override ImagePaletteType ImagePaletteType => ImagePaletteType.DataEntryConnection;

		/// <summary>
		/// Strips both fixed parts of the class name. For DataEntryBankConnectionTypeDescriptor the
		/// result is "Bank".
		/// </summary>
		public override string NameID => GetType().Name.Replace("ConnectionTypeDescriptor", string.Empty).Replace("DataEntry", string.Empty);

		public virtual bool SupportExternal => false;

		public override string TypeID => DataEntryConnectionTypeService.GetTypeID(ConnectionType, SubType);

		protected List<ConnectionCustomAction> ClipboardCustomActionList => clipboardCustomActionList;

        /// <summary>
        /// Converts a boxed connection type value to its <see cref="DataEntryConnectionType" />.
        /// </summary>
        /// <param name="connectionTypeValue">The boxed connection type value; null gives the normal type.</param>
        /// <returns>The <see cref="DataEntryConnectionType" />.</returns>
		public static DataEntryConnectionType ToDataEntryConnectionType(object connectionTypeValue)
		{
			if (connectionTypeValue == null) return DataEntryConnectionType.Normal;
			return (DataEntryConnectionType)connectionTypeValue;
		}

		public virtual OverviewRow[] ExportToHtml(Connection connection, HtmlExportParameters parameters)
        {
            return Array.Empty<OverviewRow>();
		}

        /// <summary>
        /// The default XML is an empty element named by HtmlStyleName, for example &lt;Alarm/&gt;.
        /// </summary>
        public virtual string ExportToXml(Connection connection) => $"<{HtmlStyleName}/>";

        public CredentialInfo GetCredentialInfo(Connection connection, HtmlExportMode exportMode, string userName, string domain, string password, DataEntryConnectionType dataEntryConnectionType)
        {
            var credentialInfo = new CredentialInfo();

            // Database-mode exports can resolve the real credentials when the data source setting
            // allows it. The userName, domain and password arguments are used only here, as a
            // fallback.
            if (exportMode == HtmlExportMode.Database && ConnectionManager.DataSourceSettings.ResolveCredentialsInOverview)
            {
                credentialInfo = CredentialTypeManager.GetProcessedCredentials(connection, dataEntryConnectionType);

                // If resolution produced either a user name or a password, the resolved set is
                // kept whole. Otherwise the caller's values replace it.
                if (!string.IsNullOrEmpty(credentialInfo.UserName) || !string.IsNullOrEmpty(credentialInfo.Password)) return credentialInfo;
                credentialInfo.UserName = userName;
                credentialInfo.Domain = domain;
                credentialInfo.Password = password;
                return credentialInfo;
            }

            var credentialManager = CredentialTypeManager.Find(connection.Credentials.CredentialType,
                connection.Credentials.ConnectionSubType);

            // Vault-category credentials yield an empty CredentialInfo rather than host values.
            if (credentialManager?.Category == CredentialCategory.Vault) return credentialInfo;

            credentialInfo.UserName = ConnectionTypeService.GetHostUserName(connection, false);
            credentialInfo.Domain = ConnectionTypeService.GetHostDomain(connection, false);
            credentialInfo.Password = ConnectionTypeService.GetHostPassword(connection, false);
            return credentialInfo;
        }

        public virtual string[] GetCsvColumns(Connection connection)
		{
			// Null means the type has no CSV export. Subclasses override both CSV methods together
			// so columns and values line up.
			return null;
		}

		public virtual string[] GetCsvValues(Connection connection)
		{
			return null;
		}

        public virtual string HtmlExportProtectedData(string data, string password)
        {
            // A fresh GUID per call keeps span ids unique in the page, so the onclick handler
            // finds the data attribute of its own span.
            var id = Guid.NewGuid();
            return $"<span id=\"{id}\" data=\"{UnsafeEncryptionUtils.GibberishAesEncrypt(data, password)}\"><a class=\"encrypted\" onclick=\"javascript:decryptText('{id}')\">******</a></span>";
        }

        public override bool IsOfType(object connectionType, string connectionSubType)
        {
            // Null and empty sub types are equal, and the sub type compare ignores case. A null
            // type value matches only Normal.
            return ConnectionType == ToDataEntryConnectionType(connectionType) && StringUtils.NullToEmpty(SubType).ToUpper() == StringUtils.NullToEmpty(connectionSubType).ToUpper();
        }

        public bool IsOfType(DataEntryConnectionType connectionType, string connectionSubType)
        {
            return ConnectionType == connectionType && StringUtils.NullToEmpty(SubType).ToUpper() == StringUtils.NullToEmpty(connectionSubType).ToUpper();
        }

        public override string TypeName(Connection connection)
        {
            var str = "Data";

            if (connection != null)
            {
				var list = new List<string>(connection.DataEntry.ConnectionTypeInfos.Length);
				foreach (var entry in connection.DataEntry.ConnectionTypeInfos) 
                {
					// Type records with no registered descriptor are skipped, not named.
					var connectionTypeDescriptor = DataEntryConnectionTypeService.Find(entry.DataEntryConnectionType, entry.SubConnectionType);
					if (connectionTypeDescriptor != null)
					{
						list.Add(connectionTypeDescriptor.Name);
					}
				}

				if (list.Count > 0)
                {
                    // For an entry holding bank and alarm records this gives "Data (<bank name>,
                    // <alarm name>)". With none found, it stays "Data".
                    str = str + " (" + StringUtils.Concat(list.ToArray(), ", ") + ")";
                }
			}

			return str;
		}

        internal static string GetXmlNode(string name, string value)
        {
            // XmlConvert.EncodeName escapes characters that are not valid in an element name, and
            // the value is encoded separately, so the same name opens and closes the node.
            return string.Format("<{0}>{1}</{0}>", XmlConvert.EncodeName(name), StringUtils.XmlEncode(value));
        }

        internal DataEntryConnectionTypeInfo GetDataEntryConnectionTypeInfo(Connection connection)
        { 
                // Matches on the type alone and ignores the sub type. It returns the first match,
                // or null, which subclasses use to tell whether the entry holds this type.
                return connection.DataEntry.ConnectionTypes.Where(ct => ct.DataEntryConnectionType == ConnectionType).FirstOrDefault();
        }

        protected static bool CopyToClipboardCustomData(object sender, Connection connection, string value, OpenSessionComment prompt = null)
        {
            // Only a ConnectionCustomAction sender is handled, because its Text and SvgName are
            // needed for the record and the notification.
            if (!(sender is ConnectionCustomAction customAction)) return false;
			// The raw field value is resolved first, so what reaches the clipboard is the resolved
			// value, not the stored text.
			var customActionValue = ActionService.ResolveSensitiveOrPassword(connection, value);
			ClipboardService.Copy(customActionValue);
			DataEntryConnectionTypeService.TouchCopyCustomData(connection, customAction.Text, prompt);
			TrayNotifierManager.ShowStatusToolTip(
				MsgResources.ClipboardNotification,
				string.Format(MsgResources.CustomDataCopiedInTheClipboard, customAction.Text),
				ImageResources.GetSvgLargeImage(customAction.SvgName, ImagePaletteType.DataEntryText));
            return true;
		}
    }
}
