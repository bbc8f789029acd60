namespace Client.Views.MyAccountSettings
{
    using Daldevel.RemoteDesktopManager;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Managers;
    using Gtk;
    using System;

    /// <summary>A base settings view.</summary>
    public abstract class BaseMyAccountSettingsView : Gtk.Container
    {
        /// <summary>Called when a change occurs on control states.</summary>
        public EventHandler ControlStatesChanged;

        /// <summary>The credentials connection.</summary>
        public CredentialsConnection CredentialsConnection;

        /// <summary>Prevents a default constructor from being created.</summary>
        /// <param name="handle">The handle.</param>
        protected BaseMyAccountSettingsView(IntPtr handle) : base(handle)
        {
        }

        /// <summary>Gets a value indicating whether this object support clear.</summary>
        /// <value>true if support clear, false if not.</value>
        public virtual bool SupportClear => true;

        /// <summary>Gets a value indicating whether this object support confirm.</summary>
        /// <value>true if support confirm, false if not.</value>
        public virtual bool SupportConfirm => true;

        /// <summary>Gets a value indicating whether this object support save in database.</summary>
        /// <value>true if support save in database, false if not.</value>
        public virtual bool SupportSaveInDatabase => true;

        /// <summary>returns true if the controls are OK for saving.</summary>
        /// <returns>true if it succeeds, false if it fails.</returns>
        public virtual bool CanSaveFromControls()
        {
            return true;
        }

        /// <summary>Clears the credentials.</summary>
        public virtual void ClearCredentials()
        {
        }

        /// <summary>Load data into controls.</summary>
        /// <param name="saveLocation">The save location.</param>
        public void LoadDataInControls(MyAccountSettingsSaveLocation saveLocation)
        {
            // A null result means no settings exist for that location, so the controls keep their
            // current values.
            DataSourceUserSettings userSettings = MyAccountSettingsManager.GetUserSettings(saveLocation);
            if (userSettings == null)
                return;

            this.LoadSettings(userSettings);
        }

        /// <summary>Save data from controls.</summary>
        /// <param name="saveLocation">The save location.</param>
        public void SaveDataFromControls(MyAccountSettingsSaveLocation saveLocation)
        {
            // The chosen location is recorded before either store is written, so it is stored even
            // when the shared store is cleared below.
            this.SaveSettingsGeneral(saveLocation);

            // The location is resolved through the manager rather than compared directly, so the
            // value passed in may differ from the one that decides which branch runs.
            if (MyAccountSettingsManager.GetSaveLocation(saveLocation) == MyAccountSettingsSaveLocation.Database)
            {
                // Only one store may hold the credentials at a time. The other one is cleared
                // before the active one is written.
                this.ClearSettings(DataSourceManager.UserSettings);

                // The local store can be null, in which case it is neither written nor cleared.
                // The shared store is always touched.
                if (MyAccountSettingsManager.LocalUserSettings != null)
                    this.SaveSettings(MyAccountSettingsManager.LocalUserSettings);
            }
            else
            {
                if (MyAccountSettingsManager.LocalUserSettings != null)
                    this.ClearSettings(MyAccountSettingsManager.LocalUserSettings);

                // In this branch the shared user settings receive the credentials, after the local
                // copy has been blanked.
                this.SaveSettings(DataSourceManager.UserSettings);
            }
        }

        /// <summary>Sets the control states.</summary>
        public virtual void SetControlStates()
        {
            // Subclasses that override this should still raise the event, or listeners stop seeing
            // state changes.
            ControlStatesChanged?.Invoke(this, null);
        }

        /// <summary>Clears the settings.</summary>
        /// <param name="userSettings">The user settings.</param>
        protected virtual void ClearSettings(DataSourceUserSettings userSettings)
        {
        }

        /// <summary>Load settings.</summary>
        /// <param name="userSettings">The user settings.</param>
        protected virtual void LoadSettings(DataSourceUserSettings userSettings)
        {
        }

        /// <summary>Saves a settings.</summary>
        /// <param name="userSettings">The user settings.</param>
        protected virtual void SaveSettings(DataSourceUserSettings userSettings)
        {
        }

        /// <summary>
        /// Saves the settings indicate that this connection settings should be saved to database or local.
        /// </summary>
        /// <param name="saveLocation">The save location.</param>
        protected virtual void SaveSettingsGeneral(MyAccountSettingsSaveLocation saveLocation)
        {
        }
    }
}
