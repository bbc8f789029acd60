/*
 * Shows a message in a text view with a "don't show again" check box. The OK button only hides the
 * dialog, and the caller reads DontShowAgain afterwards.
 */
namespace Client.Windows
{
	using Client.Helpers;
	using Daldevel.RemoteDesktopManager.Properties;
	using Gtk;
	using Pango;
	using UI = Gtk.Builder.ObjectAttribute;

	public class SystemMessageWindow : BaseModalDialog
	{
		[UI]
        private readonly TextView txtMessage;
		[UI]
        private readonly CheckButton chkDontShowAgain;

		public SystemMessageWindow(string message) : this(message, BuilderHelper.CreateBuilder()) { }

		private SystemMessageWindow(string message, Builder builder) : base(builder.GetRawOwnedObject("SystemMessageWindow"))
		{
			builder.Autoconnect(this);
			this.Translate();

			this.txtMessage.Buffer.Text = message;
		}

		/// <summary>
		/// This reflects the check box state at the moment it is read, so read it after the dialog
		/// closes.
		/// </summary>
		public bool DontShowAgain => this.chkDontShowAgain.Active;

		/// <summary>
		/// The dialog is hidden without a response being emitted.
		/// </summary>
		private void OnOk(object sender, System.EventArgs args)
		{
			this.Hide();
		}
	}

}
