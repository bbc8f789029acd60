/*
 * Describes a VPN add-on to the host: its fixed id, names, icon and version. It also declares that
 * the add-on does not support credentials.
 */
using System;
using System.Reflection;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;

namespace RemoteDesktopManager.AddOn
{
    public sealed class ViscosityAddOn : BaseVPNAddOnOptional
    {
        public const string ADDON_ID = "{F034DFCD-DCE6-4E56-9C5D-C243689360AC}";

        private const string APPLICATION_NAME = "Viscosity";
        private const string DEFAULT_PATH = "Viscosity";

        public override string AddOnDescription => "Viscosity AddOn";

        /// <summary>
        /// Parsed from ADDON_ID on each read.
        /// </summary>
        public override Guid AddOnID => new Guid(ADDON_ID);

        /// <summary>
        /// The class is sealed, so this is always the version of the assembly that holds this
        /// class.
        /// </summary>
        public override string AddOnVersion => this.GetType().Assembly.GetName().Version.ToString();

        public override string Name => "Viscosity";

        public override string SvgName => SvgNames.Viscosity;

        /// <summary>
        /// Credential support is switched off explicitly here.
        /// </summary>
        public override bool SupportCredentials => false;

        public override bool Close(string vpnName, string parameters)
        {
            return true;
        }

        public override VPNOpenResult Open(string parameters, string oneTimePassword)
        {
            return null;
        }
    }
}
