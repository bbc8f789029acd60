/*
 * Builds the ActionState objects that the client's actions read for their enabled state,
 * visibility and command. Each static property creates its ActionState on first read, keeps it in
 * a backing field, and returns that same instance on every later read. Enabled and Visible are
 * lambdas over (source, states), and Command is a lambda over source, so they are evaluated on
 * each call against current application state rather than once at creation. All My Account
 * settings entries except Kaspersky share one gate: enabled when the app is ready or offline and
 * not in limited mode, and visible outside the free edition. Their commands also check enterprise
 * validation and the DisableMyAccountSettings policy before opening any settings UI.
 */
using Daldevel.IdentityModel;
using Daldevel.Images;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Client.Windows.Attachments;
using Daldevel.RemoteDesktopManager.Client.Windows.MyAccountSettings;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Client.Views.Controls;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Scripting;
using Daldevel.RemoteDesktopManager.Web;
using Daldevel.Rpc;
using Daldevel.Utils;
using RemoteDesktopManager.Rpc;
using Daldevel.RemoteDesktopManager;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class ActionStateManager
    {
        #region MyAccountManager

        #region Dashlane

        /// <summary>
        /// Dashlane My Account entry. It follows the shared My Account pattern, and its command
        /// delegates to a UIService method rather than building a window here.
        /// </summary>
        public static ActionState DashlaneMyAccountSettingsState
        {
            get
            {
                // The ?? followed by an assignment creates the ActionState only when the field is
                // null. Because the lambdas read live state each time they run, caching the
                // instance does not freeze whether the action is enabled or visible.
                return dashlaneMyAccountSettingsState ?? (dashlaneMyAccountSettingsState = new ActionState
                {
                    Enabled = (source, states) => IsReadyOrOffline && IsNotLimitedMode,
                    Visible = (source, states) => RegistrationManager.IsFreeEdition == false,
                    Command = source =>
                    {
                        // Enabled does not test enterprise validation or the policy flag, so the
                        // action can look enabled and still return here without doing anything. No
                        // message is shown in that case.
                        if (RegistrationManager.ValidateEnterprise() == false || PolicyManager.Policy.DisableMyAccountSettings)
                            return;

                        UIService.ShowDashlaneMyAccountSettings();
                    }
                });
            }
        }

        #endregion Dashlane

        #region DPS

        /// <summary>
        /// DPS My Account entry. Its gating and guard are identical to Dashlane's, and only the
        /// UIService call differs.
        /// </summary>
        public static ActionState DPSMyAccountSettingsState
        {
            get
            {
                return dpsMyAccountSettingsState ?? (dpsMyAccountSettingsState = new ActionState
                {
                    Enabled = (source, states) => IsReadyOrOffline && IsNotLimitedMode,
                    Visible = (source, states) => RegistrationManager.IsFreeEdition == false,
                    Command = source =>
                    {
                        if (RegistrationManager.ValidateEnterprise() == false || PolicyManager.Policy.DisableMyAccountSettings)
                            return;

                        UIService.ShowDPSMyAccountSettings();
                    }
                });
            }
        }

        #endregion DPS

        #region GoogleDrive

        /// <summary>
        /// Google Drive My Account entry. Instead of going through UIService, it creates and drives
        /// its settings window directly.
        /// </summary>
        public static ActionState GoogleDriveMyAccountSettingsState
        {
            get
            {
                return googleDriveMyAccountSettingsState ?? (googleDriveMyAccountSettingsState = new ActionState
                {
                    Enabled = (source, states) => IsReadyOrOffline && IsNotLimitedMode,
                    Visible = (source, states) => RegistrationManager.IsFreeEdition == false,
                    Command = source =>
                    {
                        if (RegistrationManager.ValidateEnterprise() == false || PolicyManager.Policy.DisableMyAccountSettings)
                            return;

                        // The window is created fresh on each command. Run is called, and Destroy
                        // runs only after Run returns. Nothing is done with Run's result, so any
                        // changes must be persisted by the window itself.
                        var win = new GoogleDriveMyAccountSettingsWindow();
                        win.Run();
                        win.Destroy();
                    }
                });
            }
        }

        #endregion GoogleDrive

        #region Kaspersky

        /// <summary>
        /// Kaspersky My Account entry. Its Visible lambda returns false whatever the state, so
        /// nothing that honours Visible will show it, although Enabled and Command follow the
        /// shared pattern.
        /// </summary>
        public static ActionState KasperskyMyAccountSettingsState
        {
            get
            {
                return kasperskyMyAccountSettingsState ?? (kasperskyMyAccountSettingsState = new ActionState
                {
                    Enabled = (source, states) => IsReadyOrOffline && IsNotLimitedMode,
                    Visible = (source, states) => false,
                    Command = source =>
                    {
                        if (RegistrationManager.ValidateEnterprise() == false || PolicyManager.Policy.DisableMyAccountSettings)
                            return;

                        UIService.ShowKasperskyMyAccountSettings();
                    }
                });
            }
        }

        #endregion Kaspersky

        #region Keeper

        /// <summary>
        /// Keeper My Account entry, built on the shared My Account pattern with a UIService call at
        /// the end.
        /// </summary>
        public static ActionState KeeperMyAccountSettingsState
        {
            get
            {
                return keeperMyAccountSettingsState ?? (keeperMyAccountSettingsState = new ActionState
                {
                    Enabled = (source, states) => IsReadyOrOffline && IsNotLimitedMode,
                    Visible = (source, states) => RegistrationManager.IsFreeEdition == false,
                    Command = source =>
                    {
                        if (RegistrationManager.ValidateEnterprise() == false || PolicyManager.Policy.DisableMyAccountSettings)
                            return;

                        UIService.ShowKeeperMyAccountSettings();
                    }
                });
            }
        }

        #endregion Keeper

        #region 1Password

        /// <summary>
        /// 1Password My Account entry.
        /// </summary>
        public static ActionState OnePasswordMyAccountSettingsState
        {
            get
            {
                return onePasswordMyAccountSettingsState ?? (onePasswordMyAccountSettingsState = new ActionState
                {
                    Enabled = (source, states) => IsReadyOrOffline && IsNotLimitedMode,
                    Visible = (source, states) => RegistrationManager.IsFreeEdition == false,
                    Command = source =>
                    {
                        if (RegistrationManager.ValidateEnterprise() == false || PolicyManager.Policy.DisableMyAccountSettings)
                            return;

                        // Unlike the other entries, this one uses the generic
                        // ShowMyAccountSettings and selects the provider through the
                        // MyAccountSettingsType value.
                        UIService.ShowMyAccountSettings(MyAccountSettingsType.OnePassword);
                    }
                });
            }
        }

        #endregion 1Password

        #region PasswordState

        /// <summary>
        /// PasswordState My Account entry. It uses the same create, Run, Destroy sequence as the
        /// Google Drive entry.
        /// </summary>
        public static ActionState PasswordStateMyAccountSettingsState
        {
            get
            {
                return passwordStateMyAccountSettingsState ?? (passwordStateMyAccountSettingsState = new ActionState
                {
                    Enabled = (source, states) => IsReadyOrOffline && IsNotLimitedMode,
                    Visible = (source, states) => RegistrationManager.IsFreeEdition == false,
                    Command = source =>
                    {
                        if (RegistrationManager.ValidateEnterprise() == false || PolicyManager.Policy.DisableMyAccountSettings)
                            return;

                        var win = new PasswordStateMyAccountSettingsWindow();
                        win.Run();
                        win.Destroy();
                    }
                });
            }
        }

        #endregion PasswordState

        #region PleasantPassword

        /// <summary>
        /// Pleasant Password My Account entry.
        /// </summary>
        public static ActionState PleasantPasswordMyAccountSettingsState
        {
            get
            {
                return pleasantPasswordMyAccountSettingsState ?? (pleasantPasswordMyAccountSettingsState = new ActionState
                {
                    Enabled = (source, states) => IsReadyOrOffline && IsNotLimitedMode,
                    Visible = (source, states) => RegistrationManager.IsFreeEdition == false,
                    Command = source =>
                    {
                        if (RegistrationManager.ValidateEnterprise() == false || PolicyManager.Policy.DisableMyAccountSettings)
                            return;

                        // The UIService method takes one argument, and null is passed for it here.
                        UIService.ShowPleasantPasswordServerMyAccountSettings(null);
                    }
                });
            }
        }

        #endregion PleasantPassword

        #region PMPro

        /// <summary>
        /// PMPro My Account entry, opened through its own window type.
        /// </summary>
        public static ActionState PMProMyAccountSettingsState
        {
            get
            {
                return pmProMyAccountSettingsState ?? (pmProMyAccountSettingsState = new ActionState
                {
                    Enabled = (source, states) => IsReadyOrOffline && IsNotLimitedMode,
                    Visible = (source, states) => RegistrationManager.IsFreeEdition == false,
                    Command = source =>
                    {
                        if (RegistrationManager.ValidateEnterprise() == false || PolicyManager.Policy.DisableMyAccountSettings)
                            return;

                        // The window constructor receives false. The other window-based entries
                        // take no constructor arguments.
                        var win = new PMProMyAccountSettingsWindow(false);
                        win.Run();
                        win.Destroy();
                    }
                });
            }
        }

        #endregion PMPro

        #region SecretServer

        /// <summary>
        /// Secret Server My Account entry, delegated to UIService.
        /// </summary>
        public static ActionState SecretServerMyAccountSettingsState
        {
            get
            {
                return secretServerMyAccountSettingsState ?? (secretServerMyAccountSettingsState = new ActionState
                {
                    Enabled = (source, states) => IsReadyOrOffline && IsNotLimitedMode,
                    Visible = (source, states) => RegistrationManager.IsFreeEdition == false,
                    Command = source =>
                    {
                        if (RegistrationManager.ValidateEnterprise() == false || PolicyManager.Policy.DisableMyAccountSettings)
                            return;

                        UIService.ShowSecretServerMyAccountSettings();
                    }
                });
            }
        }

        #endregion SecretServer

        #region TeamPass

        /// <summary>
        /// TeamPass My Account entry, using the direct-window sequence.
        /// </summary>
        public static ActionState TeamPassMyAccountSettingsState
        {
            get
            {
                return teamPassMyAccountSettingsState ?? (teamPassMyAccountSettingsState = new ActionState
                {
                    Enabled = (source, states) => IsReadyOrOffline && IsNotLimitedMode,
                    Visible = (source, states) => RegistrationManager.IsFreeEdition == false,
                    Command = source =>
                    {
                        if (RegistrationManager.ValidateEnterprise() == false || PolicyManager.Policy.DisableMyAccountSettings)
                            return;

                        var win = new TeamPassMyAccountSettingsWindow();
                        win.Run();
                        win.Destroy();
                    }
                });
            }
        }

        #endregion TeamPass

        #region DaldevelPasswordHub

        /// <summary>
        /// Password hub settings entry. Although it is not named as a My Account state, it is gated
        /// by the same enterprise check and the same DisableMyAccountSettings policy.
        /// </summary>
        public static ActionState DaldevelPasswordHubState
        {
            get
            {
                return daldevelPasswordHubState ?? (daldevelPasswordHubState = new ActionState
                {
                    Enabled = (source, states) => IsReadyOrOffline && IsNotLimitedMode,
                    Visible = (source, states) => RegistrationManager.IsFreeEdition == false,
                    Command = source =>
                    {
                        if (RegistrationManager.ValidateEnterprise() == false || PolicyManager.Policy.DisableMyAccountSettings)
                            return;

                        var win = new HubMyAccountSettingsWindow();
                        win.Run();
                        win.Destroy();
                    }
                });
            }
        }

        #endregion DaldevelPasswordHub

        #endregion MyAccountManager

        #region Actions

        /// <summary>
        /// Exit action. Only Command is assigned, so Enabled and Visible keep whatever defaults
        /// ActionState has.
        /// </summary>
        public static ActionState ExitState
        {
            get
            {
                return exitState ?? (exitState = new ActionState
                {
                    Command = source => ActionManager.QuitApplication()
                });
            }
        }

        /// <summary>
        /// Log viewer action. Like Exit, it sets only Command.
        /// </summary>
        public static ActionState ViewLogState
        {
            get
            {
                return viewLogState ?? (viewLogState = new ActionState
                {
                    Command = source => ActionManager.ApplicationLogs()
                });
            }
        }

        /// <summary>
        /// Update-document action. Visible needs only a single selected document. Enabled adds edit
        /// rights, embedded attachment data, offline rules, a non-null Connection, a non-FileFolder
        /// data mode and the check-out rules, so a read-only document is shown but disabled.
        /// </summary>
        public static ActionState UpdateDocumentState
        {
            get
            {
                // When offline, Enabled needs both IsActionAllowedInOfflineMode and
                // OfflineManager.CanOpenDocumentInOfflineMode for the current connection and UI
                // engine. When online, that whole clause is satisfied by IsOffline == false.
                // Command is a method group here, so ActionManager.UpdateDocument receives the
                // source directly with no extra check.
                return updateDocumentState ?? (updateDocumentState = new ActionState()
                {
                    Visible = (source, states) => states.IsSingle && states.IsDocument,
                    Enabled = (source, states) => AllowEnabled &&
                                                  states.CanEdit &&
                                                  states.IsSingle &&
                                                  states.HasEmbeddedDataInAttachment &&
                                                  (OfflineManager.IsOffline == false ||
                                                  (IsActionAllowedInOfflineMode(states) && OfflineManager.CanOpenDocumentInOfflineMode(states.CurrentConnection, EngineCurrencyManager.CurrentUIEngine))) &&
                                                  states.Connection != null &&
                                                  states.Connection.Document.DocumentDataMode != DocumentDataMode.FileFolder &&
                                                  IsActionAllowedByCheckOut(states),
                    Command = ActionManager.UpdateDocument
                });
            }
        }

        /// <summary>
        /// Save-as/export action for a single document. Visible requires attachment support plus
        /// either per-document export permission or administrator rights.
        /// </summary>
        public static ActionState SaveDocumentAsState
        {
            get
            {
                return saveDocumentAsState ?? (saveDocumentAsState = new ActionState()
                {
                    Visible = (source, states) => AttachmentManager.IsSupported &&
                                        states.IsSingle &&
                                        states.IsDocument &&
                                        (states.SingleConnection.Document.AllowExport || SecurityManager.IsAdministrator),
                    Enabled = (source, states) =>
                    {
                        // The null-conditional operators make a missing Connection yield false for
                        // both comparisons, so hasRdpPassword is false rather than throwing.
                        var hasRdpPassword = states.Connection?.Document.DocumentType == DocumentConnectionType.RDPSentinelPassword && states.Connection?.Document.AllowExport == true;
                        // This flag is true when export is allowed for everyone or when
                        // AttachmentManager.CanView allows the single connection. It is false
                        // whenever Connection is null.
                        var assetAttachmentProvider = states.Connection != null && (states.Connection.Document.AllowExportForEveryone || AttachmentManager.CanView(states.SingleConnection));

                        // Because && binds tighter than ||, an administrator skips the IsReady and
                        // export-permission tests. The administrator still must pass the
                        // single-selection, embedded-data and offline tests on the next line. For
                        // example, an offline administrator whose connection has null
                        // OfflineEmbeddedDataInfo gets null == false, which evaluates to false, so
                        // the action stays disabled.
                        if (ConnectionManager.IsReady && (CanExport(states) || hasRdpPassword || assetAttachmentProvider) || SecurityManager.IsAdministrator)
                            return states.IsSingle && states.HasEmbeddedDataInAttachment && (OfflineManager.IsOffline == false || states.CurrentConnection.OfflineEmbeddedDataInfo?.Data.IsNullOrEmpty() == false);

                        return false;
                    },
                    Command = source =>
                    {
                        // Security roles are checked again when the command runs, against the
                        // current connection. If the check fails, an error message is shown and
                        // nothing is exported.
                        if (!SecurityRoleManager.CanExecute(source.CurrentConnection))
                        {
                            UIManager.ShowErrorMessage(MsgResources.UnableToExecuteAction);
                            return;
                        }

                        ActionManager.ExportDocumentAs(source);
                    }
                });
            }
        }

        /// <summary>
        /// View action. Its command opens the current entry in Display mode through
        /// ActionManager.ExecuteEntry.
        /// </summary>
        public static ActionState ViewState
        {
            get
            {
                // Visible requires a data entry or contact with no group or root selected. Enabled
                // also accepts a selected group and uses AllowEnabledEvenOffline, so viewing
                // remains available offline when the current connection is supported.
                return viewState ?? (viewState = new ActionState()
                {
                    Visible = (source, states) => (states.IsDataEntry || states.IsContact) && states.IsGroupSelected == false && states.IsRootSelected == false,
                    Enabled = (source, states) => (states.IsDataEntry || states.IsGroupSelected || states.IsContact) && AllowEnabledEvenOffline && states.CurrentConnectionSupported,
                    Command = source => ActionManager.ExecuteEntry(source.CurrentConnection, OpenConnectionMode.Display)
                });
            }
        }

        /// <summary>
        /// View-password action. Most of its rules are in Visible, while Enabled only adds
        /// readiness, the limited-mode check and an unlocked repository.
        /// </summary>
        public static ActionState ViewPasswordState
        {
            get
            {
                return viewPasswordState ?? (viewPasswordState = new ActionState()
                {
                    Visible = (source, states) =>
                    {
                        // The current connection's CredentialConnectionID is compared with a fixed
                        // identifier string, and a match hides the action. With no current
                        // connection, the ?. makes the comparison false, but the
                        // ConnectionWithGroup null test below still applies.
                        var isVirtualCredential = states.CurrentConnection?.CredentialConnectionID == "56EDBCA3-E76A-457B-8F6A-6B78F3D084CE";
                        // Every condition must hold. Credential copying must not be set to
                        // Nothing, there must be exactly one ordinary entry that is not a group,
                        // contact, document, playlist or session script tool, and check-out rules
                        // must allow it. The password must be copyable, and the credential must be
                        // neither the fixed-identifier credential nor an OTP credential
                        // connection.
                        return OptionManager.Options.CredentialCopyOption != CredentialCopyOptionMode.Nothing &&
                                                     states.ConnectionWithGroup != null &&
                                                     states.IsSessionScriptTools == false &&
                                                     states.IsSingle &&
                                                     states.IsGroupSelected == false &&
                                                     states.IsContact == false &&
                                                     states.IsDocument == false &&
                                                     states.IsPlayList == false &&
                                                     IsActionAllowedByCheckOut(states) &&
                                                     states.CanCopyPassword &&
                                                     isVirtualCredential == false &&
                                                     IsOTPCredentialConnection(states) == false;
                    },
                    Enabled = (source, states) => states.CurrentConnectionSupported && IsReadyOrOffline && IsNotLimitedMode && RepositoryManager.IsLocked == false,
                    Command = source => ActionManager.ViewPassword(source.CurrentConnection)
                });
            }
        }

        #region CryptoKey

        /// <summary>
        /// Change-master-key action. It is visible only when a data source exists and reports
        /// SupportMasterKey, so a null DataSource hides it instead of throwing.
        /// </summary>
        public static ActionState ChangeMasterKeyState
        {
            get
            {
                // Enabled depends only on AllowEnabled. It does not repeat the data source test,
                // because Visible already covers that.
                return changeMasterKeyState ?? (changeMasterKeyState = new ActionState()
                {
                    Enabled = (source, states) => AllowEnabled,
                    Visible = (source, states) => ConnectionManager.DataSource != null && ConnectionManager.DataSource.SupportMasterKey,
                    Command = source => ActionManager.ChangeMasterKey()
                });
            }
        }

        #endregion CryptoKey

        #region Credentials

        /// <summary>
        /// Change-password action for the logged-in user of an advanced data source.
        /// </summary>
        public static ActionState ChangePasswordState
        {
            get
            {
                // The property pattern { IsAdvancedDataSource: true, IsLogged: true } fails on a
                // null DataSource, so Security is read only when a data source exists. Visible is
                // SupportUsers(states) OR the same condition as Enabled. For example, when
                // SupportUsers is true but the app is offline, the action is shown but disabled.
                return changePasswordState ?? (changePasswordState = new ActionState()
                {
                    Enabled = (source, states) => AllowEnabled && ConnectionManager.DataSource is { IsAdvancedDataSource: true, IsLogged: true } && ConnectionManager.DataSource.Security.IsChangePasswordAllowed && OfflineManager.IsOffline == false,
                    Visible = (source, states) => SupportUsers(states) || (AllowEnabled && ConnectionManager.DataSource is { IsAdvancedDataSource: true, IsLogged: true } && ConnectionManager.DataSource.Security.IsChangePasswordAllowed && OfflineManager.IsOffline == false),
                    Command = source => ActionManager.ChangePassword()
                });
            }
        }

        #endregion Credentials

        #endregion Actions
    }
}
