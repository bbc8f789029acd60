/*
 * Maps a VPN add-on's credential and connection fields onto an XML parameter string. Every getter
 * parses the string with CiscoAnyConnectVPNConfiguration.FromXml and returns one field. Every
 * setter parses it, overwrites one field and returns the re-serialized XML from ToXml. The methods
 * hold no state, so a caller must keep each returned string and pass it into the next call, or
 * earlier edits are lost.
 */
using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;

namespace RemoteDesktopManager.AddOn
{
	public class CiscoAnyConnectVPNAddOn : BaseVPNAddOnOptional
	{
		/// <summary>
		/// Fixed identity reported through AddOnID; the string is parsed into a Guid on every read.
		/// </summary>
		public const string ADDON_ID = "{3EA99C7C-6EFF-4e23-AE3A-71B46B838CEC}";

        private const string APPLICATION_NAME = "Cisco AnyConnect Secure Mobility Client";
        private const string DEFAULT_PATH = "Cisco AnyConnect Secure Mobility Client.app";
        private const string APPLICATION_EXECUTABLE = "Contents/MacOS/Cisco AnyConnect Secure Mobility Client";

        public override string AddOnDescription => "Cisco AnyConnect Secure Mobility Client AddOn";

	    public override Guid AddOnID => new Guid(ADDON_ID);

		public override string Name => APPLICATION_NAME;

        public override string SvgName => SvgNames.CiscoAnyConnectVPN;

		public override bool Close(string vpnName, string parameters)
		{
			return true;
		}

		/// <summary>
		/// Reads the domain from a fresh parse of the parameters on each call; nothing is cached
		/// between calls.
		/// </summary>
		public override string GetDomain(string parameters)
		{
			var configuration = CiscoAnyConnectVPNConfiguration.FromXml(parameters);
			return configuration.Domain;
		}

		public override string GetHost(string parameters)
		{
			var configuration = CiscoAnyConnectVPNConfiguration.FromXml(parameters);
			return configuration.Host;
		}

		public override string GetPassword(string parameters)
		{
			var configuration = CiscoAnyConnectVPNConfiguration.FromXml(parameters);
			return configuration.Password;
		}

		public override string GetUserName(string parameters)
		{
			var configuration = CiscoAnyConnectVPNConfiguration.FromXml(parameters);
			return configuration.UserName;
		}

		public override VPNOpenResult Open(string parameters, string oneTimePassword)
		{
			return null;
		}

		public override string SetDomain(string parameters, string domain)
		{
			var configuration = CiscoAnyConnectVPNConfiguration.FromXml(parameters);
			configuration.Domain = domain;
			return configuration.ToXml();
		}

		/// <summary>
		/// Example: SetHost(xml, "gateway1") parses xml, sets Host to gateway1 and returns new XML
		/// whose other fields are carried over from the parsed copy.
		/// </summary>
		public override string SetHost(string parameters, string host)
		{
			var configuration = CiscoAnyConnectVPNConfiguration.FromXml(parameters);
			configuration.Host = host;
			return configuration.ToXml();
		}

		public override string SetPassword(string parameters, string password)
		{
			var configuration = CiscoAnyConnectVPNConfiguration.FromXml(parameters);
			configuration.Password = password;
			return configuration.ToXml();

		}

		public override string SetUserName(string parameters, string userName)
		{
			var configuration = CiscoAnyConnectVPNConfiguration.FromXml(parameters);
			configuration.UserName = userName;
			return configuration.ToXml();
		}
	}
}
