using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A session type an add-on brings. The add-on keeps its settings in the entry's add-on
    /// properties and is told when a session closes.
    /// </summary>
    public class AddOnConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public AddOnConnectionTypeDescriptor()
            : this(BusinessResources.ConnectionType_AddOn, SvgNames.RDM, null)
        {
        }

        public AddOnConnectionTypeDescriptor(string name, string svgName, ISessionAddOn2 sessionAddOn2)
            : base(name, ConnectionType.AddOn, svgName)
        {
            this.SessionAddOn2 = sessionAddOn2;
        }

        public ISessionAddOn2 SessionAddOn2 { get; }
    }
}
