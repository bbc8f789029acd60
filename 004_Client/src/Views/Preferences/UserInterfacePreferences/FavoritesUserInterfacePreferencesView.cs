/*
 * Backs a one-checkbox preferences page that shows or hides the favorite marker, stored as
 * ShowFavoriteInConnectionList. The constructor loads the option into the checkbox, and Save
 * writes it back.
 */
using Client.Helpers;
using Client.Interfaces;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Client.Views.Preferences.UserInterfacePreferences
{
    public class FavoritesUserInterfacePreferencesView : BasePreferencesView, ISettingPage
    {
        [Gtk.Builder.Object] private readonly Gtk.CheckButton chkShowFavoriteIcon;

        public FavoritesUserInterfacePreferencesView()
            : this(BuilderHelper.CreateBuilder(@"/opt/daldevel/RDM/Linux/RemoteDesktopManager/Core/Client/Views/Preferences/UserInterfacePreferences/FavoritesUserInterfacePreferencesView.cs"))
        {
        }

        FavoritesUserInterfacePreferencesView(Gtk.Builder builder) : base(builder.GetRawOwnedObject("FavoritesUserInterfacePreferencesView"))
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            Name = "favorites";
            Title = UIResources.butFavorites;

            // The checkbox name and the option name differ but refer to the same setting.
            chkShowFavoriteIcon.Active = OptionManager.Options.ShowFavoriteInConnectionList;
        }


        /// <summary>
        /// Always returns true, since there is nothing to validate.
        /// </summary>
        public bool Save()
        {
            OptionManager.Options.ShowFavoriteInConnectionList = chkShowFavoriteIcon.Active;
            return true;
        }
    }
}
