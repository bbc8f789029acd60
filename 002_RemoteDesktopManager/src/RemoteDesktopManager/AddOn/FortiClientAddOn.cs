/*
 * Identifies a VPN add-on to the host and reads stored credentials from its XML parameters via
 * FortiClientConfiguration.FromXml.
 */
using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;

namespace RemoteDesktopManager.AddOn
{
	public class FortiClientAddOn : BaseVPNAddOnOptional
	{
		public const string ADDON_ID = "{3EABCB63-DD92-4a79-9C69-575B4DE7EA5B}";
		
		private const string APPLICATION_NAME = "FortiClient";
		private const string APPLICATION_NAME_SSL = "FortiSSL";
		private const string APPLICATION_NAME_COMBINED = "FortiClient VPN / SSL";

		public override string AddOnDescription => "FortiClient AddOn";

		public override Guid AddOnID => new Guid(ADDON_ID);

		/// <summary>
		/// The displayed name is the combined label rather than either single application name.
		/// </summary>
		public override string Name => APPLICATION_NAME_COMBINED;

		public override bool SupportCredentials => true;

		public override string SvgName => SvgNames.FortiClient;

		public override bool Close(string vpnName, string properties)
		{
			return true;
		}

		public override string GetPassword(string parameters)
		{
			// The null-conditional operator returns null instead of throwing when FromXml yields
			// no configuration.
			return FortiClientConfiguration.FromXml(parameters)?.Password;
		}

		public override string GetUserName(string parameters)
		{
			// Same null handling as GetPassword: a null parse result gives a null user name.
			return FortiClientConfiguration.FromXml(parameters)?.UserName;
		}

		public override VPNOpenResult Open(string properties, string oneTimePassword)
		{
			return null;
		}
	}
}
