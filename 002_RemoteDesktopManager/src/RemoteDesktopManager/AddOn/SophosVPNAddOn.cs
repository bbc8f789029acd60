/*
 * Reads a VPN add-on's host and stored credentials from XML parameters via SophosVPNConfiguration,
 * and writes the user name and password back into new XML. The getters return null unless the
 * configuration's AuthStoreCredentials flag is set, and the setters never change that flag. Each
 * call parses the string afresh, so a caller must keep the XML returned by a setter for later
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Localizations;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

#pragma warning disable IDE0011

namespace RemoteDesktopManager.AddOn
{
	public class SophosVPNAddOn : BaseVPNAddOnOptional
	{
		public const string ADDON_ID = "{4C7594F3-3158-4439-A9FD-A100E7B8FB82}";

		private const string APPLICATION_NAME = "Sophos VPN";
		private const string DEFAULT_PATH = @"Sophos\Sophos SSL VPN Client\bin";
		private const string APPLICATION_STARTSWITH = "openvpn";

		private readonly List<string> createdConfigFiles = new List<string>();

		private static readonly string[] ExcludedProcesses = { "openvpnserv" };
		private static readonly string[] RequiredServices = { "OpenVPNServiceInteractive" };
		private static readonly LocalizationSource source = new LocalizationSource();

		public override string AddOnDescription => "SophosVPN AddOn";

		public override Guid AddOnID => new Guid(ADDON_ID);

		public override string Name => APPLICATION_NAME;

		public override bool SupportCredentials => true;

		public override string SvgName => SvgNames.SophosVPN;

		public override bool Close(string vpnName, string @params)
		{
			return true;
		}

		public override string GetHost(string parameters)
		{
			var configuration = SophosVPNConfiguration.FromXml(parameters);
			// The host is kept in the configuration's Name field.
			return configuration.Name;
		}

		public override string GetPassword(string parameters)
		{
			var configuration = SophosVPNConfiguration.FromXml(parameters);
			if (!configuration.AuthStoreCredentials)
			{
				return null;
			}
			// The password is stored encrypted and is decrypted with ADDON_ID passed along;
			// SetPassword encrypts it the same way.
			return AddOnServices.Decrypt(configuration.AuthPasswordEncrypted, ADDON_ID);
		}

		public override string GetUserName(string parameters)
		{
			var configuration = SophosVPNConfiguration.FromXml(parameters);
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

		public override string SetPassword(string parameters, string password)
		{
			var configuration = SophosVPNConfiguration.FromXml(parameters);
			// Encrypts the password before storing it. Example: with AuthStoreCredentials false,
			// SetPassword still writes the encrypted value, yet GetPassword on the result returns
			// null.
			configuration.AuthPasswordEncrypted = AddOnServices.Encrypt(password, ADDON_ID);
			return configuration.ToXml();
		}

		public override string SetUserName(string parameters, string userName)
		{
			var configuration = SophosVPNConfiguration.FromXml(parameters);
			// Stored in plain form, unlike the password.
			configuration.AuthUserName = userName;
			return configuration.ToXml();
		}
	}
}
