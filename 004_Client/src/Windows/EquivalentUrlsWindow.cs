/*
 * Modal dialog for editing a list of equivalent URL items. Each item becomes an
 * EquivalentUrlSettingsItem row in a FlowBox, and the Add button appends an empty row. The caller
 * reads EquivalentUrlItems afterwards, which saves each row and collects the ones that succeed.
 * View mode makes the list read-only.
 */
namespace Client.Windows
{
	using System.Collections.Generic;
	using Client.Helpers;
	using Client.Views.Controls;
	using Daldevel.RemoteDesktopManager;
	using Daldevel.RemoteDesktopManager.Business;
	using Daldevel.RemoteDesktopManager.Properties;
	using Gtk;
	using Daldevel.Utils;
	using UI = Gtk.Builder.ObjectAttribute;

	public class EquivalentUrlsWindow : BaseModalDialog
	{
		[UI]
		private readonly FlowBox fbUrls = null;
		[UI]
		private readonly Button butOk = null;
		[UI]
		private readonly Button butAdd = null;

		public EquivalentUrlsWindow(EquivalentUrlItem[] urlItems, bool isViewMode = false) : this(urlItems, isViewMode, BuilderHelper.CreateBuilder()) { }

		private EquivalentUrlsWindow(EquivalentUrlItem[] urlItems, bool isViewMode, Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
		{
			builder.Autoconnect(this);
			this.Translate();

			urlItems.ForEach(item =>
			{
				this.fbUrls.Add(new EquivalentUrlSettingsItem(item));
			});

			// One chained assignment sets all three widgets to the same value, so view mode
			// disables the list, OK and Add together.
			this.fbUrls.Sensitive = this.butOk.Sensitive = this.butAdd.Sensitive = !isViewMode;
		}

		/// <summary>
		/// Each read calls Save on every row, so reading this property has side effects. Rows whose
		/// Save fails are dropped without notice: three rows with one failure give an array of two.
		/// </summary>
		public EquivalentUrlItem[] EquivalentUrlItems
		{
			get
			{
				var items = new List<EquivalentUrlItem>();
				foreach (var item in this.fbUrls.Children)
				{
					if ((item as EquivalentUrlSettingsItem)?.Save() == true)
					{
						items.Add(((EquivalentUrlSettingsItem)item).EquivalentUrlItem);
					}
				}

				return items.ToArray();
			}
		}

		/// <summary>
		/// Appends a blank row, which only appears in the result once its Save succeeds.
		/// </summary>
		private void OnAdd(object sender, System.EventArgs args)
		{
			this.fbUrls.Add(new EquivalentUrlSettingsItem());
		}
    }
}
