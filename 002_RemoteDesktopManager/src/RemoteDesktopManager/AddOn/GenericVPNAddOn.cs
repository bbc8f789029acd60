/*
 * Stores connection and credential fields for a generic VPN entry in an XML parameter string using
 * GenericVPNConfiguration. Getters parse the string and return one field. Setters parse it, change
 * one field and return new XML from ToXml, so the caller must keep the returned string. The host
 * value is kept in the configuration's Name field rather than a separate host field, and the
 * add-on reports itself as deprecated.
 */
using System;
using System.Reflection;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;

namespace RemoteDesktopManager.AddOn
{
	public class GenericVPNAddOn : BaseVPNAddOnOptional
	{
		public const string ADDON_ID = "{ECCBD9DB-8453-4d7d-86B3-6CEECA33517C}";
		/// <summary>
		/// Filter in the Windows Forms file-dialog format: a description, then a pattern, separated
		/// by a vertical bar.
		/// </summary>
		public const string APPLICATION_FILTER = "VPN executable|*.exe";
		public const string APPLICATION_DEFAULT_EXTENSION = "pdf";

        private const string APPLICATION_NAME = "Generic VPN";

        public override string AddOnDescription => "Generic VPN AddOn";

		public override Guid AddOnID => new Guid(ADDON_ID);

		/// <summary>
		/// The version comes from the assembly of the runtime type, so a subclass in another
		/// assembly reports that assembly's version.
		/// </summary>
		public override string AddOnVersion => this.GetType().Assembly.GetName().Version.ToString();

		public override bool IsDeprecated => true;

		public override string Name => APPLICATION_NAME;

        public override string SvgName => SvgNames.CustomVPN;

		public override bool Close(string vpnName, string parameters)
		{
			return true;
		}

		public override string GetDomain(string parameters)
		{
			var configuration = GenericVPNConfiguration.FromXml(parameters);
			return configuration.Domain;
		}

		public override string GetHost(string parameters)
		{
			var configuration = GenericVPNConfiguration.FromXml(parameters);
			return configuration.Name;
		}

		public override string GetPassword(string parameters)
		{
			var configuration = GenericVPNConfiguration.FromXml(parameters);
			return configuration.Password;
		}

		public override string GetUserName(string parameters)
		{
			var configuration = GenericVPNConfiguration.FromXml(parameters);
			return configuration.UserName;
		}

		public override VPNOpenResult Open(string parameters, string oneTimePassword)
		{
			return null;
		}

		public override string SetDomain(string parameters, string domain)
		{
			var configuration = GenericVPNConfiguration.FromXml(parameters);
			configuration.Domain = domain;
			return configuration.ToXml();
		}

		/// <summary>
		/// Writes the host into Name, mirroring GetHost, so a SetHost followed by GetHost returns
		/// the same value.
		/// </summary>
		public override string SetHost(string parameters, string host)
		{
			var configuration = GenericVPNConfiguration.FromXml(parameters);
			configuration.Name = host;
			return configuration.ToXml();
		}

		public override string SetPassword(string parameters, string password)
		{
			var configuration = GenericVPNConfiguration.FromXml(parameters);
			configuration.Password = password;
			return configuration.ToXml();
		}

		public override string SetUserName(string parameters, string userName)
		{
			var configuration = GenericVPNConfiguration.FromXml(parameters);
			configuration.UserName = userName;
			return configuration.ToXml();
		}
	}
}
