/*
 * Base of the folder kinds: each subclass passes its GroupConnectionType to the base as the type
 * value.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A kind of folder.
    /// </summary>
    public abstract class GroupConnectionTypeDescriptor : BaseConnectionTypeDescriptor
    {
        protected GroupConnectionTypeDescriptor(string name, GroupConnectionType groupType, string svgName)
            : base(name, groupType, null, null, svgName)
        {
        }

        /// <summary>
        /// Casts the stored type value back to the kind the constructor received.
        /// </summary>
        public GroupConnectionType GroupType => (GroupConnectionType)this.TypeValue;
    }
}
