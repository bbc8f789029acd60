/*
 * Reads a VPN add-on's host, display flag and stored credentials out of XML parameters via
 * OpenVPNConfiguration.FromXml. Credentials are returned only when the configuration's
 * AuthStoreCredentials flag is set; otherwise both credential getters yield null.
 */
using System;
using System.Reflection;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;

namespace RemoteDesktopManager.AddOn
{
	public class OpenVPNAddOn : BaseVPNAddOnOptional
	{
		public const string ADDON_ID = "{B08CDFE8-EDE0-11DE-A218-D84256D89593}";

        private const string APPLICATION_NAME = "Tunnelblick";
        private const string DEFAULT_PATH = "Tunnelblick.app";
        private const string APPLICATION_EXECUTABLE = "Contents/MacOS/Tunnelblick";

        public override string AddOnDescription => "OpenVPN AddOn";

		public override Guid AddOnID => new Guid(ADDON_ID);

		/// <summary>
		/// Reports the version of the assembly containing this code, regardless of which assembly a
		/// subclass lives in.
		/// </summary>
		public override string AddOnVersion => Assembly.GetExecutingAssembly().GetName().Version.ToString();

		public override string Name => "OpenVPN";

        public override string SvgName => SvgNames.OpenVPN;

        public override bool SupportCredentials => true;

		public override bool Close(string vpnName, string parameters)
		{
			return true;
		}

		/// <summary>
		/// Not an override: a public extra method that parses the parameter and returns its
		/// HideConnectStatus flag.
		/// </summary>
		public bool GetHideConnectStatus(string parameter)
		{
			return OpenVPNConfiguration.FromXml(parameter).HideConnectStatus;
		}


		public override string GetHost(string parameters)
		{
			var configuration = OpenVPNConfiguration.FromXml(parameters);
			// The host is stored in the configuration's Name field.
			return configuration.Name;
		}

		public override string GetPassword(string parameters)
		{
			var configuration = OpenVPNConfiguration.FromXml(parameters);
			if (!configuration.AuthStoreCredentials)
			{
				return null;
			}
			
			// The stored value is encrypted. ADDON_ID is handed to AddOnServices.Decrypt together
			// with it, so the id takes part in reading every saved password.
			return AddOnServices.Decrypt(configuration.AuthPasswordEncrypted, ADDON_ID);
		}

		public override string GetUserName(string parameters)
		{
			var configuration = OpenVPNConfiguration.FromXml(parameters);
			if (!configuration.AuthStoreCredentials)
			{
				return null;
			}
			return configuration.AuthUserName;
		}

		public override VPNOpenResult Open(string parameters, string oneTimePassword)
		{
			return null;
		}
	}
}
