/*
 * Read-only log viewer built around a text view. Its buttons delete the log file, copy the log
 * text to the clipboard, open the file with xdg-open, or close the dialog. Clearing is allowed
 * only when the caller passes canClear.
 */
namespace Client.Windows
{
    using System.Diagnostics;
    using System.IO;
    using Client.Helpers;
    using Daldevel.RemoteDesktopManager;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    using GLib;
    using Gtk;
    using Debug = System.Diagnostics.Debug;
    using Process = System.Diagnostics.Process;
    using UI = Gtk.Builder.ObjectAttribute;

	public class ViewLogWindow : BaseModalDialog
	{
        [UI]
        private readonly Button btnClearLog = null;
		[UI]
        private readonly Button btnClose = null;
		[UI]
        private readonly Button btnCopy = null;
		[UI]
        private readonly Button btnOpen = null;
		[UI]
        private readonly TextView txtvLog = null;
		
		/// <summary>
		/// This is the file path used by both Clear and Open.
		/// </summary>
		private readonly string fileName;
		/// <summary>
		/// This keeps the text given at construction. Copy uses it, so after Clear the clipboard
		/// still receives the original log.
		/// </summary>
		private readonly string text;

		public ViewLogWindow(string text, string fileName, bool scrollToEnd, bool canClear) : this(text, fileName, scrollToEnd, canClear, BuilderHelper.CreateBuilder()) { }

		private ViewLogWindow(string text, string fileName, bool scrollToEnd, bool canClear, Builder builder) : base(builder.GetRawOwnedObject("ViewLogWindow"))
		{
			builder.Autoconnect(this);
			this.Translate();

            this.fileName = fileName;
            this.text = text;

            this.btnClearLog.Sensitive = canClear;
            this.txtvLog.Buffer.Text = text;
			if (scrollToEnd)
			{
				// The cursor is placed at the end of the buffer when the caller asks to start at
				// the end.
				this.txtvLog.Buffer.PlaceCursor(this.txtvLog.Buffer.EndIter);
			}
		}

		public void SetMonospace()
		{
			this.txtvLog.Monospace = true;

		}
		/// <summary>
		/// Deletes the whole log file and empties the view. If the file no longer exists, nothing
		/// happens and the displayed text stays.
		/// </summary>
		private void OnClearLog(object sender, System.EventArgs args)
		{
			// check if file still exists
			if (!File.Exists(this.fileName))
			{
				return;
			}

			// Clear log files
			File.Delete(this.fileName);
			this.txtvLog.Buffer.Text = string.Empty;
		}

		private void OnClose(object sender, System.EventArgs args)
		{
			this.Respond(ResponseType.Close);
			this.Hide();
		}

		private void OnCopy(object sender, System.EventArgs args)
		{
			ClipboardManager.SetText(this.text);
		}

		/// <summary>
		/// Starts xdg-open on the file without waiting for it. The path is wrapped in quotes so a
		/// path containing spaces stays a single argument.
		/// </summary>
		private void OnOpen(object sender, System.EventArgs args)
		{
		    Process browser = new Process
		    {
		        StartInfo =
		        {
		            UseShellExecute = false,
		            RedirectStandardOutput = true,
		            FileName = "xdg-open",
		            Arguments = "\"" + this.fileName + "\""
		        }
		    };
		    
		    browser.Start();
		}
    }
}
