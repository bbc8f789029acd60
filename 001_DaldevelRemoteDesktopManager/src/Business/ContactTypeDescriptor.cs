/*
 * Base for contact entry types: the contact kind is kept as the base descriptor's type value and
 * read back through a cast.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A type of contact entry.
    /// </summary>
    public abstract class ContactTypeDescriptor : BaseConnectionTypeDescriptor
    {
        protected ContactTypeDescriptor(string name, ContactConnectionType contactType, string svgName)
            : base(name, contactType, null, null, svgName)
        {
        }

        public ContactConnectionType ContactType => (ContactConnectionType)this.TypeValue;
    }
}
