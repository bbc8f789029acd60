using System;

namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// A VPN add-on: its identity, opening and closing a VPN, and the host and credentials kept in
    /// its XML settings string. The credential members are optional: an add-on that keeps no such
    /// value reads null and leaves the settings unchanged when writing.
    /// </summary>
    public abstract class BaseVPNAddOnOptional
    {
        public abstract string AddOnDescription { get; }

        public abstract Guid AddOnID { get; }

        public virtual string AddOnVersion => this.GetType().Assembly.GetName().Version.ToString();

        public virtual bool IsDeprecated => false;

        public abstract string Name { get; }

        public virtual bool SupportCredentials => true;

        public abstract string SvgName { get; }

        public abstract bool Close(string vpnName, string parameters);

        public virtual string GetDomain(string parameters) => null;

        public virtual string GetHost(string parameters) => null;

        public virtual string GetPassword(string parameters) => null;

        public virtual string GetUserName(string parameters) => null;

        public abstract VPNOpenResult Open(string parameters, string oneTimePassword);

        public virtual string SetDomain(string parameters, string domain) => parameters;

        public virtual string SetHost(string parameters, string host) => parameters;

        public virtual string SetPassword(string parameters, string password) => parameters;

        public virtual string SetUserName(string parameters, string userName) => parameters;
    }
}
