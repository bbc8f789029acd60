/*
 * Reads and writes domain, user name and password for a VPN add-on inside an XML parameter string.
 * It uses SonicWallNetExtenderConfiguration for parsing and ToXml for output. Getters guard
 * against FromXml returning null and answer with an empty string in that case. Setters return a
 * new XML string that the caller must keep. The password goes through the configuration's Password
 * property, which stores it encrypted.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

namespace RemoteDesktopManager.AddOn
{
	public class SonicWallNetExtenderAddOn : BaseVPNAddOnOptional
	{
		public const string ADDON_ID = "{1E32A0CE-D367-482a-9168-EA29767728B6}";
		private const string APPLICATION_NAME = "SonicWall NetExtender";
		private const string DEFAULT_PATH = @"SonicWALL\SSL-VPN\NetExtender";

        public override string AddOnDescription => "NetExtenderVPN AddOn";

		public override Guid AddOnID => new Guid(ADDON_ID);

		/// <summary>
		/// The version comes from the runtime type's assembly.
		/// </summary>
		public override string AddOnVersion => this.GetType().Assembly.GetName().Version.ToString();

		public override string Name => "SonicWall NetExtender";

        public override string SvgName => SvgNames.SonicWallNetExtender;

        public override bool SupportCredentials => true;

		public override bool Close(string vpnName , string parameters)
		{
			return true;
		}

		public override string GetDomain(string parameters)
		{
			var configurations = SonicWallNetExtenderConfiguration.FromXml(parameters);
			// Example: if FromXml yields null, GetDomain returns "" rather than null, unlike the
			// add-ons that return null.
			return configurations == null ? string.Empty : configurations.Domain;
		}

		public override string GetPassword(string parameters)
		{
            var configurations = SonicWallNetExtenderConfiguration.FromXml(parameters);

            // Reading Password decrypts EncryptedPassword on each call.
            return configurations == null ? string.Empty : configurations.Password;
		}

		public override string GetUserName(string parameters)
		{
			var configurations = SonicWallNetExtenderConfiguration.FromXml(parameters);
            return configurations == null ? string.Empty : configurations.UserName;
		}

		public override VPNOpenResult Open(string parameters, string oneTimePassword)
		{
			return null;
		}
        
        public override string SetDomain(string parameters, string domain)
		{
            var configurations = SonicWallNetExtenderConfiguration.FromXml(parameters);
			configurations.Domain = domain;
			return configurations.ToXml();
		}

		/// <summary>
		/// Assigning Password encrypts the value into EncryptedPassword. The returned XML carries
		/// only EncryptedPassword, because Password itself is excluded from serialization.
		/// </summary>
		public override string SetPassword(string parameters, string password)
		{
		    var configurations = SonicWallNetExtenderConfiguration.FromXml(parameters);
		    configurations.Password = password;
		    return configurations.ToXml();
		}

		public override string SetUserName(string parameters, string userName)
		{
            var configurations = SonicWallNetExtenderConfiguration.FromXml(parameters);
			configurations.UserName = userName;
			return configurations.ToXml();
		}
    }
}
