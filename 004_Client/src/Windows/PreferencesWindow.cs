namespace Client.Windows
{
	using Client.Helpers;
	using Client.Interfaces;
	using Client.Views.Preferences;
	using Client.Views.Preferences.SessionTypePreferences;
	using Client.Views.Preferences.UserInterfacePreferences;
	using Daldevel.RemoteDesktopManager.Business.Options;
	using Daldevel.RemoteDesktopManager.Kernel;
	using Daldevel.RemoteDesktopManager.Managers;
	using Gtk;
	using UI = Gtk.Builder.ObjectAttribute;

	/// <summary>
	/// The program's preferences: one stack page per section, listed by title in a side bar. OK
	/// saves the pages in order and then writes the options file.
	/// </summary>
	public class PreferencesWindow : BaseModalDialog
	{
		[UI]
		private readonly Stack stack = null;

		/// <summary>
		/// The options as they were when the window opened.
		/// </summary>
		private readonly string options = SerializationManager.SaveObjectToString(OptionManager.Options);

		public PreferencesWindow() : this(BuilderHelper.CreateBuilder()) { }

		private PreferencesWindow(Builder builder) : base(builder.GetRawOwnedObject("PreferencesWindow"))
		{
			builder.Autoconnect(this);
			this.Translate();

			this.AddPage(new UserInterfaceUserInterfacePreferencesView());
			this.AddPage(new DashboardUserInterfacePreferencesView());
			this.AddPage(new FavoritesUserInterfacePreferencesView());
			this.AddPage(new TaskbarUserInterfacePreferencesView());
			this.AddPage(new TreeViewUserInterfacePreferencesView());
			this.AddPage(new SessionTypeSessionTypePreferencesView());
		}

		private void AddPage(BasePreferencesView page)
		{
			this.stack.AddTitled(page, page.Name, page.Title);
		}

		/// <summary>
		/// Saves the pages in stack order. A page that refuses stops the loop and is shown, the
		/// options are given back as they were when the window opened (the next OK saves every
		/// page again), and the dialog stays open; the options file is written only when every
		/// page has saved.
		/// </summary>
		private void OnOk(object sender, System.EventArgs args)
		{
			foreach (var child in this.stack.Children)
			{
				if ((child as ISettingPage)?.Save() != true)
				{
					OptionService.Options = SerializationManager.LoadObjectFromString<Option>(this.options);
					this.stack.VisibleChild = child;
					return;
				}
			}

			OptionManager.SaveOptions();
			this.Respond(ResponseType.Ok);
		}
	}
}
