/*
 * Describes the default contact kind with its label, enum value and contact icon, and flags it as
 * general.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
	public class ContactTypeDefaultDescriptor : ContactTypeDescriptor
	{
		public ContactTypeDefaultDescriptor()
			: base(Properties.BusinessResources.ContactConnectionType_Default, ContactConnectionType._Default, Managers.SvgNames.Contact)
		{
			this.IsGeneral = true;
		}
	}
}
