/*
 * Defines the cryptocurrency cold storage data entry type. Its one clipboard action copies the
 * public address of DataEntry.CryptocurrencyStorage, and it is enabled only when Find matches this
 * type and subtype and the address is non-empty.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
	public class DataEntryCryptoColdStorageConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
	{
		public DataEntryCryptoColdStorageConnectionTypeDescriptor() : base(Properties.BusinessResources.DataEntryConnectionType_Cryptocurrency, DataEntryConnectionType.CryptoColdStorage, Managers.SvgNames.Bitcoin)
		{
			this.ClipboardCustomActionList.Add(new ConnectionCustomAction(Properties.UIResources.lblPublicAddress, Managers.SvgNames.Bitcoin, this.OnClipboardPublicAddressExecute, this.OnClipboardPublicAddressIsEnabled));
			IsGeneral = false;
		}

		private bool OnClipboardPublicAddressExecute(object sender, Connection connection)
		{
			// Passes a null comment and runs no status processing before copying.
			return CopyToClipboardCustomData(sender, connection, connection.DataEntry.CryptocurrencyStorage.PublicAddress, null);
		}

		private bool OnClipboardPublicAddressIsEnabled(object sender, Connection connection)
		{
			return connection.DataEntry.Find(this.ConnectionType, SubType) != null && !string.IsNullOrEmpty(connection.DataEntry.CryptocurrencyStorage.PublicAddress);
		}
	}
}
