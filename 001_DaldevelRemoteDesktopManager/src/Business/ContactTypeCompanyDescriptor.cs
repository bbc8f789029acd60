/*
 * Describes the company contact kind, handing its localized label, enum value and icon to the
 * base.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
	public class ContactTypeCompanyDescriptor : ContactTypeDescriptor
	{
		public ContactTypeCompanyDescriptor()
			: base(Properties.BusinessResources.ContactConnectionType_Company, ContactConnectionType.Company, Managers.SvgNames.Company)
		{
		}
	}
}
