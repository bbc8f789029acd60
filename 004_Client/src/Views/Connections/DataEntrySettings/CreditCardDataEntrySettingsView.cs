using Client.Helpers;
using Client.Views.Controls;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Gtk;

namespace Client.Views.Connections.DataEntrySettings
{
    /// <summary>
    /// Credit card page: the card number and the secure code, each hidden until its visibility
    /// button is pressed, which the card's dashboard copies.
    /// </summary>
    [EditorForTypeDescriptor(typeof(DataEntryCreditCardConnectionTypeDescriptor))]
    public class CreditCardDataEntrySettingsView : BaseConnectionSettingsView
    {
        private readonly PasswordEntry txtCardNumber;

        private readonly PasswordEntry txtSecureCode;

        private readonly Connection connection;

        public CreditCardDataEntrySettingsView(Connection connection) : this(connection, BuilderHelper.CreateBuilder())
        {
        }

        private CreditCardDataEntrySettingsView(Connection connection, Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            this.connection = connection;
            this.txtCardNumber = new PasswordEntry(builder.GetRawOwnedObject("txtCardNumber"), new PasswordVisibilityButton(builder.GetRawOwnedObject("butCardNumberVisibility")));
            this.txtCardNumber.Password = connection.DataEntry.CreditCardNumber;
            this.txtSecureCode = new PasswordEntry(builder.GetRawOwnedObject("txtSecureCode"), new PasswordVisibilityButton(builder.GetRawOwnedObject("butSecureCodeVisibility")));
            this.txtSecureCode.Password = connection.DataEntry.CreditCardSecureCode;
        }

        public override bool Save()
        {
            this.connection.DataEntry.CreditCardNumber = this.txtCardNumber.Password;
            this.connection.DataEntry.CreditCardSecureCode = this.txtSecureCode.Password;
            return true;
        }
    }
}
