/*
 * Describes the customer contact kind, handing its localized label, enum value and icon to the
 * base.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
	public class ContactTypeCustomerDescriptor : ContactTypeDescriptor
	{
		public ContactTypeCustomerDescriptor()
			: base(Properties.BusinessResources.ContactConnectionType_Customer, ContactConnectionType.Customer, Managers.SvgNames.Customer)
		{
		}
	}
}
