/*
 * Builds and runs the security tab of a connection's settings dialog. It covers check-out, offline
 * access, temporary-access authorizers, time-based usage limits and password-related options. The
 * constructor loads the connection's stored values into the builder-created widgets through
 * LoadSettings, then SetControlStates decides which frames and combos are visible or editable.
 * That visibility depends on the connection type, the data source's capabilities and the current
 * document data mode. OptionChanged and the combo and button handlers keep those states and the
 * authorizer list current while the dialog is open. Save copies every widget back onto
 * connection.Security and the connection itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gtk;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Client.Helpers;
using Client.Windows;
using Client.Interfaces;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Tools;
using Daldevel.RemoteDesktopManager.Properties;

namespace Client.Views.Connections
{
    public class ConnectionSecuritySettingsView : BaseConnectionSettingsView, IOptionChangeAware
    {
        /// <summary>
        /// Index of the store column holding the enum value behind each combo row; Save and the
        /// change handlers read and cast this column.
        /// </summary>
        private const int COMBOBOX_STORE_OBJECT = 1;
        /// <summary>
        /// Index of the authorizer store column holding the UserEntity, matching the second value
        /// that AddAuthorizer appends (display text, entity, kind label).
        /// </summary>
        private const int TREEVIEW_STORE_OBJECT = 1;

        /// <summary>
        /// Builder.Autoconnect assigns these fields, after construction, from the objects in the
        /// builder definition, so they are only usable once the private constructor has called it.
        /// </summary>
        [Builder.Object]
        private readonly Frame frameGeneral = null;
        [Builder.Object]
        private readonly Label lblCheckoutMode = null;
        [Builder.Object]
        private readonly ComboBox cbCheckoutMode = null;
        [Builder.Object]
        private readonly ListStore storeCheckoutMode = null;
        [Builder.Object]
        private readonly Label lblCheckoutPrompt = null;
        [Builder.Object]
        private readonly ComboBox cbCheckoutPrompt = null;
        [Builder.Object]
        private readonly ListStore storeCheckoutPrompt = null;
        [Builder.Object]
        private readonly Frame frameOffline = null;
        [Builder.Object]
        private readonly Label lblAllowOffline = null;
        [Builder.Object]
        private readonly ComboBox cbAllowOffline = null;
        [Builder.Object]
        private readonly ListStore storeAllowOffline = null;
        [Builder.Object]
        private readonly Label lblSynchronizeDocumentToOffline = null;
        [Builder.Object]
        private readonly ComboBox cbSynchronizeDocumentToOffline = null;
        [Builder.Object]
        private readonly ListStore storeSynchronizeDocumentToOffline = null;
        [Builder.Object]
        private readonly ComboBox cbTemporaryAccessMode = null;
        [Builder.Object]
        private readonly ComboBox cbTemporaryAccessAuthorizers = null;
        [Builder.Object]
        private readonly Frame frameTemporaryAccess = null;
        [Builder.Object]
        private readonly ListStore storeCurrentAuthorizers = null;
        [Builder.Object]
        private readonly SizeGroup sgCurrentAuthorizers = null;
        [Builder.Object]
        private readonly TreeView tvCurrentAuthorizers = null;
        [Builder.Object]
        private readonly Frame frameTimeBasedUsage = null;
        [Builder.Object]
        private readonly ComboBox cbDays = null;
        [Builder.Object]
        private readonly ListStore storeDays = null;
        [Builder.Object]
        private readonly Grid gridDays = null;
        [Builder.Object]
        private readonly CheckButton chkMonday = null;
        [Builder.Object]
        private readonly CheckButton chkTuesday = null;
        [Builder.Object]
        private readonly CheckButton chkWednesday = null;
        [Builder.Object]
        private readonly CheckButton chkThursday = null;
        [Builder.Object]
        private readonly CheckButton chkFriday = null;
        [Builder.Object]
        private readonly CheckButton chkSaturday = null;
        [Builder.Object]
        private readonly CheckButton chkSunday = null;
        [Builder.Object]
        private readonly ComboBox cbTime = null;
        [Builder.Object]
        private readonly ListStore storeTime = null;
        [Builder.Object]
        private readonly Grid gridTime = null;
        [Builder.Object]
        private readonly SpinButton spinStartHour = null;
        [Builder.Object]
        private readonly SpinButton spinStartMinute = null;
        [Builder.Object]
        private readonly SpinButton spinEndHour = null;
        [Builder.Object]
        private readonly SpinButton spinEndMinute = null;
        [Builder.Object]
        private readonly Frame framePassword = null;
        [Builder.Object]
        private readonly CheckButton chkAllowPasswordInVariable = null;
        [Builder.Object]
        private readonly CheckButton chkAllowRevealCredentials = null;

        /// <summary>
        /// The connection being edited; Save writes into it directly, and SetControlStates uses a
        /// clone of it for what-if checks.
        /// </summary>
        private readonly Connection connection;
        /// <summary>
        /// Starts as the document's data mode and is replaced through OptionChanged, so the
        /// synchronize combo can react to a data-mode change made elsewhere in the dialog before
        /// anything is saved.
        /// </summary>
        private DocumentDataMode currentDocumentDataMode;

        public ConnectionSecuritySettingsView(Connection connection) : this(connection, BuilderHelper.CreateBuilder())
        {
        }

        /// <summary>
        /// Autoconnect must run first, because LoadSettings and SetControlStates dereference the
        /// builder fields. LoadSettings must precede SetControlStates, which reads the active
        /// check-out mode row that LoadSettings selects.
        /// </summary>
        private ConnectionSecuritySettingsView(Connection connection, Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            this.connection = connection;
            currentDocumentDataMode = this.connection.Document.DocumentDataMode;
            LoadSettings();
            SetControlStates();
        }

        /// <summary>
        /// True when any of the four feature groups applies; used only in SetControlStates, as one
        /// of the ways the synchronize-to-offline combo can become visible.
        /// </summary>
        private bool IsAvailable => IsStateSupported || IsTimeBasedSupported || IsOfflineSupported || IsOtherSupported;

        /// <summary>
        /// Offline options apply only when the data source allows offline use on edit and the
        /// current context is not the private one.
        /// </summary>
        private bool IsOfflineSupported => OfflineManager.AllowOffline(ConnectionManager.DataSource, OfflineMode.OnEdit) && !PrivateConnectionManager.IsCurrent;

        private bool IsOtherSupported => !ConnectionDefinitionManager.IsContactType(connection) &&
                                         !ConnectionDefinitionManager.IsDocumentType(connection) &&
                                         !ConnectionDefinitionManager.IsDataEntryType(connection) &&
                                         !ConnectionDefinitionManager.IsGroupType(connection) &&
                                         connection.ConnectionType != ConnectionType.EnterpriseConnections;

        private bool IsStateSupported => ConnectionStateManager.IsSupported && !PrivateConnectionManager.IsCurrent && !connection.IsChild;

        private bool IsTimeBasedSupported => !ConnectionDefinitionManager.IsContactType(connection) &&
                                             !ConnectionDefinitionManager.IsDocumentType(connection) &&
                                             !ConnectionDefinitionManager.IsCredentialType(connection) &&
                                             !ConnectionDefinitionManager.IsDataEntryType(connection);

        /// <summary>
        /// Walks the tree store on each enumeration and yields the UserEntity from column 1 of
        /// every row, whether it is a user or a role.
        /// </summary>
        private IEnumerable<UserEntity> CurrentAuthorizers
        {
            get
            {
                var authorizers = new List<UserEntity>();

                // The callback returns false so the walk continues over every row; returning true
                // would stop it after the first row.
                storeCurrentAuthorizers.Foreach((model, path, iter) =>
                {
                    authorizers.Add(model.GetValue(iter, TREEVIEW_STORE_OBJECT) as UserEntity);
                    return false;
                });

                // Rows are first collected into a list and only then yielded, so the caller
                // receives a snapshot taken when enumeration begins.
                foreach (var auhtorizer in authorizers)
                {
                    yield return auhtorizer;
                }
            }
        }

        /// <summary>
        /// TimeSpan formatting gives "hh:mm:ss", e.g. 9 and 5 from the spin buttons become
        /// "09:05:00", which LoadSettings can parse back with DateTime.TryParse.
        /// </summary>
        private string StartTime => new TimeSpan(spinStartHour.ValueAsInt, spinStartMinute.ValueAsInt, 0).ToString();
        private string EndTime => new TimeSpan(spinEndHour.ValueAsInt, spinEndMinute.ValueAsInt, 0).ToString();

        /// <summary>
        /// Reacts only to the "documentDataMode" option carrying a DocumentDataMode value; any
        /// other name or payload type is ignored.
        /// </summary>
        public void OptionChanged(string optionName, object option)
        {
            if (optionName == "documentDataMode" && option is DocumentDataMode documentDataMode)
            {
                currentDocumentDataMode = documentDataMode;
                SetControlStates();
            }
        }

        /// <summary>
        /// Each combo is written back only when it has an active row; with none selected, the
        /// stored value stays as it was. Always returns true.
        /// </summary>
        public override bool Save()
        {
            TreeIter iter;

            if (cbCheckoutMode.GetActiveIter(out iter))
            {
                connection.Security.CheckOutMode = (CheckOutMode)storeCheckoutMode.GetValue(iter, COMBOBOX_STORE_OBJECT);
            }

            if (cbCheckoutPrompt.GetActiveIter(out iter))
            {
                connection.Security.CheckOutCommentMode = (CheckOutCommentMode)storeCheckoutPrompt.GetValue(iter, COMBOBOX_STORE_OBJECT);
            }

            if (cbAllowOffline.GetActiveIter(out iter))
            {
                connection.Security.AllowOffline = (AllowOffline)storeAllowOffline.GetValue(iter, COMBOBOX_STORE_OBJECT);
            }

            if (cbSynchronizeDocumentToOffline.GetActiveIter(out iter))
            {
                connection.Security.SynchronizeDocumentToOfflineMode = (SynchronizeDocumentToOfflineMode)storeSynchronizeDocumentToOffline.GetValue(iter, COMBOBOX_STORE_OBJECT);
            }


            // The temporary-access combos have no store fields, so their models are cast to
            // ListStore to read column 1.
            if (cbTemporaryAccessMode.GetActiveIter(out iter))
            {
                connection.Security.TemporaryAccessMode = (TemporaryAccessMode)((ListStore)cbTemporaryAccessMode.Model).GetValue(iter, COMBOBOX_STORE_OBJECT);
            }


            if (cbTemporaryAccessAuthorizers.GetActiveIter(out iter))
            {
                connection.Security.TemporaryAccessAuthorizer = (TemporaryAccessAuthorizer)((ListStore)cbTemporaryAccessAuthorizers.Model).GetValue(iter, COMBOBOX_STORE_OBJECT);
            }

            // Stores the key of every listed authorizer, user or role alike, as a string.
            // LoadSettings resolves each ID as a role first and then as a user, so removing a row
            // here drops it on save.
            connection.Security.TemporaryAccessAuthorizerIDs = CurrentAuthorizers?.Select(u => u.Key.ToString()).ToArray();


            if (cbDays.GetActiveIter(out iter))
            {
                connection.Security.TimeBasedUsageDays = (TimeBasedConnectionUsageDays)storeDays.GetValue(iter, COMBOBOX_STORE_OBJECT);
            }

            // Day flags are gathered only when "these days" is the chosen mode; any other mode
            // saves 0. For example, Monday and Friday checked store (int)(Days.Monday |
            // Days.Friday).
            var selectedDays = default(Days);
            if (connection.Security.TimeBasedUsageDays == TimeBasedConnectionUsageDays.TheseDays)
            {
                if (chkMonday.Active)
                {
                    selectedDays |= Days.Monday;
                }

                if (chkTuesday.Active)
                {
                    selectedDays |= Days.Tuesday;
                }

                if (chkWednesday.Active)
                {
                    selectedDays |= Days.Wednesday;
                }

                if (chkThursday.Active)
                {
                    selectedDays |= Days.Thursday;
                }

                if (chkFriday.Active)
                {
                    selectedDays |= Days.Friday;
                }

                if (chkSaturday.Active)
                {
                    selectedDays |= Days.Saturday;
                }

                if (chkSunday.Active)
                {
                    selectedDays |= Days.Sunday;
                }
            }
            connection.Security.SelectedDayOfWeek = (int)selectedDays;


            if (cbTime.GetActiveIter(out iter))
            {
                connection.Security.TimeBasedUsageHours = (TimeBasedConnectionUsageHours)storeTime.GetValue(iter, COMBOBOX_STORE_OBJECT);
            }

            // Compares against the value just written above, or the previous one if the time combo
            // had no active row. Explicit times are kept only for "these hours"; otherwise both
            // strings are cleared.
            if (connection.Security.TimeBasedUsageHours == TimeBasedConnectionUsageHours.TheseHours)
            {
                connection.Security.TimeBasedUsageStartTime = StartTime;
                connection.Security.TimeBasedUsageEndTime = EndTime;
            }
            else
            {
                connection.Security.TimeBasedUsageStartTime = string.Empty;
                connection.Security.TimeBasedUsageEndTime = string.Empty;
            }


            connection.AllowPasswordVariable = chkAllowPasswordInVariable.Active;

            // The reveal-credentials checkbox is bound to AllowClipboard, and LoadSettings reads
            // it back from the same property.
            connection.AllowClipboard = chkAllowRevealCredentials.Active;

            return true;
        }

        /// <summary>
        /// Fills every combo and checkbox from the connection. Enterprise-connection entries get a
        /// fixed set of values and combined "default (meaning)" labels. Other connection types get
        /// each enum's values, with "root (root's value)" labels for the Default rows.
        /// </summary>
        private void LoadSettings()
        {
            if (connection.ConnectionType == ConnectionType.EnterpriseConnections)
            {
                // In this branch the combos are given value arrays and Default-row text overrides,
                // and the active row is chosen by a fixed predicate rather than by the stored
                // setting.
                cbCheckoutMode.PopulateLocalized(value => value == CheckOutMode.Default,
                                                 new[] { CheckOutMode.Prompt },
                                                 new Dictionary<CheckOutMode, string>()
                                                 {
                                                     {CheckOutMode.Default, $"{BusinessResources.CheckOutMode_Default} ({BusinessResources.CheckOutMode_Optional})"}
                                                 });

                cbCheckoutPrompt.PopulateLocalized(value => value == CheckOutCommentMode.Disable, new[] { CheckOutCommentMode.Default, CheckOutCommentMode.Optional });
                cbAllowOffline.PopulateLocalized(value => value == AllowOffline.Disable, new[] { AllowOffline.Default, AllowOffline.OnlyCheckOutIn });
                cbSynchronizeDocumentToOffline.PopulateLocalized(value => value == SynchronizeDocumentToOfflineMode.Unlimited, new[] { SynchronizeDocumentToOfflineMode.Default, SynchronizeDocumentToOfflineMode.UntilAccessed });

                if (connection.Security.SynchronizeDocumentToOfflineMode != SynchronizeDocumentToOfflineMode.Default)
                {
                    // Only a non-Default stored mode is reselected here; otherwise the row chosen
                    // by the populate predicate stays active.
                    cbSynchronizeDocumentToOffline.SetValue<SynchronizeDocumentToOfflineMode>(value => value == connection.Security.SynchronizeDocumentToOfflineMode, 1);
                }

                cbTemporaryAccessMode.PopulateLocalized(value => value == TemporaryAccessMode.Default,
                                                        new[] { TemporaryAccessMode.ApprovalRequired },
                                              new Dictionary<TemporaryAccessMode, string>()
                                              {
                                                  {TemporaryAccessMode.Default, $"{BusinessResources.TemporaryAccessMode_Default} ({BusinessResources.TemporaryAccessMode_Denied})"}
                                              });

                cbTemporaryAccessAuthorizers.PopulateLocalized(value => value == TemporaryAccessAuthorizer.Default,
                                                               new[] { TemporaryAccessAuthorizer.AdminOnly },
                                                     new Dictionary<TemporaryAccessAuthorizer, string>()
                                                     {
                                                         {TemporaryAccessAuthorizer.Default, $"{BusinessResources.TemporaryAccessAuthorizer_Default} ({BusinessResources.TemporaryAccessAuthorizer_AdministratorOnly})"}
                                                     });

                cbDays.PopulateLocalized(value => value == TimeBasedConnectionUsageDays.DataSource, new[] { default(TimeBasedConnectionUsageDays), TimeBasedConnectionUsageDays.Inherited });
                // An inherited day mode is rewritten on the connection itself as DataSource, so
                // the later SetValue finds a matching row, and the next Save persists DataSource.
                if (connection.Security.TimeBasedUsageDays == TimeBasedConnectionUsageDays.Inherited)
                {
                    connection.Security.TimeBasedUsageDays = TimeBasedConnectionUsageDays.DataSource;
                }
            }
            else
            {
                // Here the active check-out mode, synchronize mode and temporary-access rows come
                // from the connection's stored values. The prompt and offline combos start on
                // Disable and are set from the stored values after the branch.
                cbCheckoutMode.PopulateLocalized<CheckOutMode>(value => value == connection.Security.CheckOutMode);
                cbCheckoutPrompt.PopulateLocalized<CheckOutCommentMode>(value => value == CheckOutCommentMode.Disable);
                cbAllowOffline.PopulateLocalized<AllowOffline>(value => value == AllowOffline.Disable);
                cbSynchronizeDocumentToOffline.PopulateLocalized<SynchronizeDocumentToOfflineMode>(value => value == connection.Security.SynchronizeDocumentToOfflineMode);
                // Default for temporary access is labelled with the root connection's effective
                // setting, showing what Default would resolve to.
                cbTemporaryAccessMode.PopulateLocalized(value => value == connection.Security.TemporaryAccessMode, null,
                                                        new Dictionary<TemporaryAccessMode, string>()
                                                        {
                                                            {TemporaryAccessMode.Default, $"{UIResources.lblRoot} ({LocalizationManager.GetEnumText(RootConnectionManager.RootConnection.Security.TemporaryAccessMode)})"}
                                                        });

                cbTemporaryAccessAuthorizers.PopulateLocalized(value => value == connection.Security.TemporaryAccessAuthorizer, null,
                                                               new Dictionary<TemporaryAccessAuthorizer, string>()
                                                               {
                                                                   {
                                                                       TemporaryAccessAuthorizer.Default,
                                                                       $"{UIResources.lblRoot} ({LocalizationManager.GetEnumText(RootConnectionManager.RootConnection.Security.TemporaryAccessAuthorizer)})"
                                                                   }
                                                               });

                cbDays.PopulateLocalized((value) => value == TimeBasedConnectionUsageDays.DataSource, new[] { default(TimeBasedConnectionUsageDays) });
            }

            // Runs for both branches, so the prompt and offline combos always end on the
            // connection's stored values, whatever the populate predicates selected.
            cbCheckoutPrompt.SetValue<CheckOutCommentMode>((value) => value == connection.Security.CheckOutCommentMode);
            cbAllowOffline.SetValue<AllowOffline>((value) => value == connection.Security.AllowOffline);

            // Each Default row is relabelled as the root label plus the root connection's
            // localized value. An example of the result is "Root (Disable)" if the root's prompt
            // mode were Disable.
            cbCheckoutPrompt.SetItemText<CheckOutCommentMode>(
                (value) => value == CheckOutCommentMode.Default,
                UIResources.lblRoot + $@" ({LocalizationManager.GetEnumText(RootConnectionManager.RootConnection.Security.CheckOutCommentMode)})");

            cbCheckoutMode.SetItemText<CheckOutMode>(
                (value) => value == CheckOutMode.Default,
                UIResources.lblRoot + $@" ({LocalizationManager.GetEnumText(RootConnectionManager.RootConnection.Security.CheckOutMode)})");
            cbAllowOffline.SetItemText<AllowOffline>(
                (value) => value == AllowOffline.Default,
                UIResources.lblRoot + $@" ({LocalizationManager.GetEnumText(RootConnectionManager.RootConnection.Security.AllowOffline)})");
            cbSynchronizeDocumentToOffline.SetItemText<SynchronizeDocumentToOfflineMode>(
                (value) => value == SynchronizeDocumentToOfflineMode.Default,
                UIResources.lblRoot + $@" ({LocalizationManager.GetEnumText(RootConnectionManager.RootConnection.Security.SynchronizeDocumentToOfflineMode)})");

            // Cleared first so that reloading does not duplicate rows. IDs matching neither a role
            // nor a user are skipped and so disappear on the next Save.
            storeCurrentAuthorizers.Clear();
            foreach (var id in connection.Security.TemporaryAccessAuthorizerIDs)
            {
                {
                    var role = RoleManager.GetRole(id);
                    if (role != null)
                    {
                        AddAuthorizer(role, true);
                    }
                    else
                    {
                        // SingleOrDefault throws if two users share the same key string, and
                        // returns null if none matches.
                        var user = UserManager.GetAllUsers().SingleOrDefault(u => string.Equals(u.Key.ToString(), id));

                        if (user != null)
                        {
                            AddAuthorizer(user, false);
                        }
                    }
                }
            }

            // The DataSource row shows the data source's own day setting in parentheses, so the
            // user sees what choosing it means.
            cbDays.SetItemText<TimeBasedConnectionUsageDays>(
                value => value == TimeBasedConnectionUsageDays.DataSource,
                BusinessResources.TimeBasedConnectionUsageDays_Datasource + $" ({LocalizationManager.GetEnumText(ConnectionManager.DataSourceSettings.TimeBasedUsageDays)})");

            // Populated after the branch for every connection type, with the stored hours mode
            // preselected and the DataSource row labelled with the data source's hours setting.
            cbTime.PopulateLocalized(value => value == connection.Security.TimeBasedUsageHours,
                                     new[] { default(TimeBasedConnectionUsageHours), TimeBasedConnectionUsageHours.Inherited },
                                          new Dictionary<TimeBasedConnectionUsageHours, string>()
                                          {
                                              {TimeBasedConnectionUsageHours.DataSource, BusinessResources.TimeBasedConnectionUsageHours_Datasource + $" ({LocalizationManager.GetEnumText(ConnectionManager.DataSourceSettings.TimeBasedUsageHours)})"}
                                          });
            // Selected only after the DataSource row text is set, using the stored mode that the
            // enterprise branch may have rewritten from Inherited.
            cbDays.SetValue<TimeBasedConnectionUsageDays>(value => value == connection.Security.TimeBasedUsageDays);
            // SelectedDayOfWeek is the int form of the Days flags written by Save; each checkbox
            // reflects one flag.
            var days = (Days)connection.Security.SelectedDayOfWeek;
            chkMonday.Active = days.HasFlag(Days.Monday);
            chkTuesday.Active = days.HasFlag(Days.Tuesday);
            chkWednesday.Active = days.HasFlag(Days.Wednesday);
            chkThursday.Active = days.HasFlag(Days.Thursday);
            chkFriday.Active = days.HasFlag(Days.Friday);
            chkSaturday.Active = days.HasFlag(Days.Saturday);
            chkSunday.Active = days.HasFlag(Days.Sunday);

            // If the start time does not parse, dt keeps its default value, so the start shows
            // 00:00.
            DateTime.TryParse(connection.Security.TimeBasedUsageStartTime, out var dt);
            spinStartHour.Value = dt.Hour;
            spinStartMinute.Value = dt.Minute;

            // An end time that does not parse, such as after Save cleared it for a non-"these
            // hours" mode, defaults to 23:59. The grid then spans 00:00 to 23:59.
            if (DateTime.TryParse(connection.Security.TimeBasedUsageEndTime, out dt))
            {
                spinEndHour.Value = dt.Hour;
                spinEndMinute.Value = dt.Minute;
            }
            else
            {
                spinEndHour.Value = 23;
                spinEndMinute.Value = 59;
            }

            chkAllowRevealCredentials.Active = connection.AllowClipboard;

            chkAllowPasswordInVariable.Active = connection.AllowPasswordVariable;
        }

        /// <summary>
        /// Computes visibility and sensitivity for every frame and control. It runs at
        /// construction, after a check-out mode change and after a document data mode change. It
        /// reads the combo selection rather than saved data, so unsaved choices take effect
        /// immediately.
        /// </summary>
        private void SetControlStates()
        {
            // Same condition as IsStateSupported || IsOfflineSupported: the general frame shows if
            // either check-out or offline rows can appear.
            frameGeneral.Visible = ConnectionStateManager.IsSupported && !PrivateConnectionManager.IsCurrent && !connection.IsChild ||
                                   OfflineManager.AllowOffline(ConnectionManager.DataSource, OfflineMode.OnEdit) && !PrivateConnectionManager.IsCurrent;
            lblCheckoutMode.Visible = lblCheckoutPrompt.Visible = cbCheckoutPrompt.Visible = cbCheckoutMode.Visible =
                ConnectionStateManager.IsSupported && !PrivateConnectionManager.IsCurrent && !connection.IsChild;

            var checkoutModeValue = CheckOutMode.Default;
            if (cbCheckoutMode.GetActiveIter(out var iter))
            {
                // With no active row, the mode is treated as Default.
                checkoutModeValue = (CheckOutMode)storeCheckoutMode.GetValue(iter, COMBOBOX_STORE_OBJECT);
            }

            cbCheckoutMode.Sensitive = !PrivateConnectionManager.IsCurrent;
            cbCheckoutPrompt.Sensitive = !PrivateConnectionManager.IsCurrent && checkoutModeValue != CheckOutMode.Disable;
            cbAllowOffline.Sensitive = checkoutModeValue != CheckOutMode.Required && checkoutModeValue != CheckOutMode.Optional;

            var isPromptSensitive = true;
            var checkoutRequired = false;
            if (connection != null)
            {
                // The selected, possibly unsaved, check-out mode is applied to a clone so the
                // state manager can judge it without changing the edited connection.
                var clone = connection.Clone(false);
                clone.Security.CheckOutMode = checkoutModeValue;
                isPromptSensitive = !ConnectionStateManager.IsNotSupportedCheckOut(clone);
                checkoutRequired = ConnectionStateManager.IsCheckOutRequired(clone);
            }

            lblAllowOffline.Visible = cbAllowOffline.Visible =
                OfflineManager.AllowOffline(ConnectionManager.DataSource, OfflineMode.OnEdit) && !PrivateConnectionManager.IsCurrent;
            // This later assignment sets the offline combo's final sensitivity. Document and
            // enterprise connections stay editable even when check-out is required; the private
            // context always disables it.
            cbAllowOffline.Sensitive = (!checkoutRequired || connection.ConnectionType == ConnectionType.Document || connection.ConnectionType == ConnectionType.EnterpriseConnections) && !PrivateConnectionManager.IsCurrent;

            // This later assignment sets the prompt combo's final sensitivity: editable when the
            // chosen mode supports check-out, or for Document and enterprise connections, but
            // never in the private context.
            cbCheckoutPrompt.Sensitive = (isPromptSensitive
                                          || connection.ConnectionType == ConnectionType.Document || connection.ConnectionType == ConnectionType.EnterpriseConnections)
                                         && !PrivateConnectionManager.IsCurrent;

            // && binds tighter than ||, so this shows when offline editing is allowed and one of
            // these holds: nothing else is available with embedded data, a remote file with
            // embedded data, a Document connection, or an enterprise connection. A RemoteFile
            // connection in a non-embedded mode stays hidden.
            lblSynchronizeDocumentToOffline.Visible = cbSynchronizeDocumentToOffline.Visible =
                (!IsAvailable && (currentDocumentDataMode == DocumentDataMode.Embedded || currentDocumentDataMode == DocumentDataMode.SingleEmbedded)
                 || connection.ConnectionType == ConnectionType.RemoteFile &&
                 (currentDocumentDataMode == DocumentDataMode.Embedded || currentDocumentDataMode == DocumentDataMode.SingleEmbedded)

                 || connection.ConnectionType == ConnectionType.Document || connection.ConnectionType == ConnectionType.EnterpriseConnections)
                && OfflineManager.AllowOffline(ConnectionManager.DataSource, OfflineMode.OnEdit);

            // Must follow both visibility assignments above, since the frame is shown only when at
            // least one of its combos is.
            frameOffline.Visible = cbAllowOffline.Visible || cbSynchronizeDocumentToOffline.Visible;

            frameTemporaryAccess.Visible = TemporaryAccessManager.IsSupported;
            // Time-based access needs data source support and is hidden for contact, document,
            // credential and data-entry definitions.
            frameTimeBasedUsage.Visible = DataSourceService.DataSource.SupportTimeBasedAccess && !ConnectionDefinitionManager.IsContactType(connection, true) &&
                                          !ConnectionDefinitionManager.IsDocumentType(connection, true) &&
                                          !ConnectionDefinitionManager.IsCredentialType(connection, true) &&
                                          !ConnectionDefinitionManager.IsDataEntryType(connection, true);

            framePassword.Visible = !ConnectionDefinitionManager.IsContactType(connection, true) &&
                                         !ConnectionDefinitionManager.IsDocumentType(connection, true) &&
                                         !ConnectionDefinitionManager.IsDataEntryType(connection, true) &&
                                         !ConnectionDefinitionManager.IsGroupType(connection, true) &&
                                         connection.ConnectionType != ConnectionType.EnterpriseConnections;


            chkAllowRevealCredentials.Visible = ConnectionService.DataSource.IsSecuritySupported;
            chkAllowRevealCredentials.Sensitive = RegistrationService.IsEnterpriseEdition;
            // The password-variable checkbox is shown for private connections or when the user may
            // view this connection's password, and is locked when the data source disables
            // password variables.
            chkAllowPasswordInVariable.Visible = connection != null && (connection.IsPrivate || SecurityRoleManager.CanViewPassword(connection));
            chkAllowPasswordInVariable.Sensitive = !ConnectionService.DataSourceSettings.DisablePasswordVariable;
        }

        /// <summary>
        /// Appends a row of display text, the entity itself (column 1, read by CurrentAuthorizers)
        /// and a localized group or user label.
        /// </summary>
        private void AddAuthorizer(UserEntity userRole, bool isRole)
        {
            storeCurrentAuthorizers.AppendValues(userRole.Display, userRole, isRole ? UIResources.lblUserGroup : UIResources.lblUser);
        }

        /// <summary>
        /// Opens the role browser with the keys of the current authorizers and adds each chosen
        /// entry. An entry containing '|' is a user whose display name precedes the first '|'; one
        /// without is a role name.
        /// </summary>
        private void OnButAdd(object sender, EventArgs args)
        {
            var sm = SecurityManager.DefaultManager;
            var browser = new SecurityRoleBrowserWindow(sm, CurrentAuthorizers?.Select(u => u.Key).ToList());
            try
            {
                // A cancelled or closed browser adds nothing; the finally block still destroys the
                // window.
                if (browser.Run() != (int)ResponseType.Ok) return;

                foreach (var role in browser.Roles)
                {
                    string roleName = role.Contains('|') ? role.Substring(0, role.IndexOf('|')) : role;
                    if (!role.Contains('|'))
                    {
                        RoleManager.GetAllRoles();
                        // Roles and users are matched on display name ignoring case; a name with
                        // no match is silently skipped.
                        var addedrole = RoleManager.GetAllRoles().SingleOrDefault(r => string.Equals(r.Display, roleName, StringComparison.InvariantCultureIgnoreCase));
                        if (addedrole != null)
                        {
                            AddAuthorizer(addedrole, true);
                        }
                    }
                    else
                    {
                        var adduser = UserManager.GetAllUsers().SingleOrDefault(u => string.Equals(u.Display, roleName, StringComparison.InvariantCultureIgnoreCase));
                        if (adduser != null)
                        {
                            AddAuthorizer(adduser, false);
                        }
                    }
                }
            }
            finally
            {
                browser.Destroy();
            }
        }

        /// <summary>
        /// Removes the selected authorizer rows after a yes/no confirmation; nothing happens with
        /// no selection. The change reaches the connection only on Save.
        /// </summary>
        private void OnButRemove(object sender, EventArgs args)
        {
            if (tvCurrentAuthorizers.Selection.CountSelectedRows() < 1) return;

            if (UIManager.ShowYesNoQuestionMessage(MsgResources.AreYouSureYouWantToRemoveTheSelectedAuthorizers) == System.Windows.Forms.DialogResult.Yes)
            {
                // Rows cannot be removed while the selection is walked: their references are taken
                // first, then removed.
                var rows = tvCurrentAuthorizers.Selection.GetSelectedRows().Select(path => new TreeRowReference(storeCurrentAuthorizers, path)).ToList();
                foreach (var row in rows)
                {
                    // GetIter fails if the referenced row no longer exists, in which case that row
                    // is skipped.
                    if (storeCurrentAuthorizers.GetIter(out var iter, row.Path))
                    {
                        storeCurrentAuthorizers.Remove(ref iter);
                    }
                }
            }
        }

        /// <summary>
        /// Sensitivity of the prompt and offline combos depends on the chosen check-out mode, so
        /// every change re-evaluates all control states.
        /// </summary>
        private void OnCheckoutModeChange(object sender, EventArgs args)
        {
            SetControlStates();
        }

        /// <summary>
        /// The weekday grid is shown only for "these days"; with no active row, visibility is left
        /// unchanged.
        /// </summary>
        private void OnDaysChange(object sender, EventArgs args)
        {
            if (!cbDays.GetActiveIter(out var iter)) return;

            gridDays.Visible = (TimeBasedConnectionUsageDays)storeDays.GetValue(iter, COMBOBOX_STORE_OBJECT) == TimeBasedConnectionUsageDays.TheseDays;
        }

        /// <summary>
        /// The start/end time grid is shown only for "these hours"; with no active row, visibility
        /// is left unchanged.
        /// </summary>
        private void OnTimeChange(object sender, EventArgs args)
        {
            if (!cbTime.GetActiveIter(out var iter)) return;

            gridTime.Visible = (TimeBasedConnectionUsageHours)storeTime.GetValue(iter, COMBOBOX_STORE_OBJECT) == TimeBasedConnectionUsageHours.TheseHours;
        }
    }
}
