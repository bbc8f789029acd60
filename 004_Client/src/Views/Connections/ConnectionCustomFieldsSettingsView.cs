/*
 * Edits the five custom fields of a connection entry. Fields 1 to 3 use single-line entries with a
 * hide check box, and fields 4 and 5 use multi-line text views. LoadSettings fills the widgets and
 * puts the resource placeholder title into any blank title; Save reverses that by storing an empty
 * title when the placeholder is left as it is. Before writing, Save checks the template's
 * mandatory custom fields unless the page edits a template or default settings. A failed check
 * returns false without changing the entry.
 */
using System;
using Client.Helpers;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Gtk;
using Entry = Gtk.Entry;

namespace Client.Views.Connections
{
    public class ConnectionCustomFieldsSettingsView : BaseConnectionSettingsView
    {
        [Builder.Object] private readonly Entry txtCustomTitle1;
        [Builder.Object] private readonly Entry txtCustomValue1;
        [Builder.Object] private readonly CheckButton chkVisible1;
        [Builder.Object] private readonly Entry txtCustomTitle2;
        [Builder.Object] private readonly Entry txtCustomValue2;
        [Builder.Object] private readonly CheckButton chkVisible2;
        [Builder.Object] private readonly Entry txtCustomTitle3;
        [Builder.Object] private readonly Entry txtCustomValue3;
        [Builder.Object] private readonly CheckButton chkVisible3;
        [Builder.Object] private readonly Entry txtCustomTitle4;
        [Builder.Object] private readonly TextView txtCustomValue4;
        [Builder.Object] private readonly Entry txtCustomTitle5;
        [Builder.Object] private readonly TextView txtCustomValue5;

        private readonly Connection connection;

        public ConnectionCustomFieldsSettingsView(Connection connection) : this(connection, BuilderHelper.CreateBuilder()) { }

        /// <summary>
        /// Autoconnect runs before LoadSettings so the bound widget fields are set when they are
        /// filled.
        /// </summary>
        private ConnectionCustomFieldsSettingsView(Connection connection, Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            this.connection = connection;

            LoadSettings();
        }

        public override bool Save()
        {
            // The same three modes as IsTemplateOrDefaultSettingsMode skip validation, so
            // templates and default settings can be saved with mandatory values empty.
            if (ConnectionEditMode != ConnectionEditMode.NewFromTemplate && ConnectionEditMode != ConnectionEditMode.DefaultSettings && ConnectionEditMode != ConnectionEditMode.EditTemplate)
            {
                // Validation reads the widgets, not the entry, because nothing has been written
                // yet. A false return leaves MetaInformation as it was.
                if (!VerifyMandatoryProperties(connection.Template.MandatoryProperties))
                {
                    return false;
                }
            }

            // Without MetaInformation there is nowhere to store the fields, so the page reports
            // success and the edits are dropped. In that case LoadSettings showed placeholders and
            // empty values.
            if (connection.MetaInformation == null)
            {
                return true;
            }

            connection.MetaInformation.CustomField1Title = txtCustomTitle1.Text;
            connection.MetaInformation.CustomField1Value = txtCustomValue1.Text;
            // The check box is stored as the Hidden flag: checked means hidden, matching
            // OnVisibility1Toggle, which masks and disables the value when the box is checked.
            connection.MetaInformation.CustomField1Hidden = chkVisible1.Active;

            connection.MetaInformation.CustomField2Title = txtCustomTitle2.Text;
            connection.MetaInformation.CustomField2Value = txtCustomValue2.Text;
            connection.MetaInformation.CustomField2Hidden = chkVisible2.Active;

            connection.MetaInformation.CustomField3Title = txtCustomTitle3.Text;
            connection.MetaInformation.CustomField3Value = txtCustomValue3.Text;
            connection.MetaInformation.CustomField3Hidden = chkVisible3.Active;

            connection.MetaInformation.CustomField4Title = txtCustomTitle4.Text;
            connection.MetaInformation.CustomField4Value = txtCustomValue4.Buffer.Text;

            connection.MetaInformation.CustomField5Title = txtCustomTitle5.Text;
            connection.MetaInformation.CustomField5Value = txtCustomValue5.Buffer.Text;

            // A title still equal to its placeholder is stored as empty. For example, a field 1
            // title left as lblCustomFieldTitle1 saves as an empty string, so the next load shows
            // the placeholder again. A typed title equal to the placeholder is cleared the same
            // way.
            if (connection.MetaInformation.CustomField1Title == UIResources.lblCustomFieldTitle1)
            {
                connection.MetaInformation.CustomField1Title = string.Empty;
            }

            if (connection.MetaInformation.CustomField2Title == UIResources.lblCustomFieldTitle2)
            {
                connection.MetaInformation.CustomField2Title = string.Empty;
            }

            if (connection.MetaInformation.CustomField3Title == UIResources.lblCustomFieldTitle3)
            {
                connection.MetaInformation.CustomField3Title = string.Empty;
            }

            if (connection.MetaInformation.CustomField4Title == UIResources.lblCustomFieldTitle4)
            {
                connection.MetaInformation.CustomField4Title = string.Empty;
            }

            if (connection.MetaInformation.CustomField5Title == UIResources.lblCustomFieldTitle5)
            {
                connection.MetaInformation.CustomField5Title = string.Empty;
            }

            return true;
        }

        private void LoadSettings()
        {
            // Blank or whitespace-only titles, and a missing MetaInformation, show the placeholder
            // resource. Values fall back to empty and the hide boxes to unchecked.
            txtCustomTitle1.Text = string.IsNullOrWhiteSpace(connection.MetaInformation?.CustomField1Title) ? UIResources.lblCustomFieldTitle1 : connection.MetaInformation.CustomField1Title;
            txtCustomValue1.Text = connection.MetaInformation?.CustomField1Value ?? string.Empty;
            chkVisible1.Active = connection.MetaInformation?.CustomField1Hidden ?? false;

            txtCustomTitle2.Text = string.IsNullOrWhiteSpace(connection.MetaInformation?.CustomField2Title) ? UIResources.lblCustomFieldTitle2 : connection.MetaInformation.CustomField2Title;
            txtCustomValue2.Text = connection.MetaInformation?.CustomField2Value ?? string.Empty;
            chkVisible2.Active = connection.MetaInformation?.CustomField2Hidden ?? false;

            txtCustomTitle3.Text = string.IsNullOrWhiteSpace(connection.MetaInformation?.CustomField3Title) ? UIResources.lblCustomFieldTitle3 : connection.MetaInformation.CustomField3Title;
            txtCustomValue3.Text = connection.MetaInformation?.CustomField3Value ?? string.Empty;
            chkVisible3.Active = connection.MetaInformation?.CustomField3Hidden ?? false;

            txtCustomTitle4.Text = string.IsNullOrWhiteSpace(connection.MetaInformation?.CustomField4Title) ? UIResources.lblCustomFieldTitle4 : connection.MetaInformation.CustomField4Title;
            txtCustomValue4.Buffer.Text = connection.MetaInformation?.CustomField4Value ?? string.Empty;

            txtCustomTitle5.Text = string.IsNullOrWhiteSpace(connection.MetaInformation?.CustomField5Title) ? UIResources.lblCustomFieldTitle5 : connection.MetaInformation.CustomField5Title;
            txtCustomValue5.Buffer.Text = connection.MetaInformation?.CustomField5Value ?? string.Empty;
        }

        /// <summary>
        /// Only the five custom-field properties are checked; any other property kind is skipped
        /// with continue, since this page has no widget for it. Returns false at the first value
        /// TemplateManager rejects, and true for an empty array.
        /// </summary>
        private bool VerifyMandatoryProperties(MandatoryPropertyEntity[] properties)
        {
            foreach (MandatoryPropertyEntity mandatoryProperty in properties)
            {
                string value;
                switch (mandatoryProperty.Property)
                {
                    case MandatoryProperty.CustomField1:
                        value = txtCustomValue1.Text;
                        break;
                    case MandatoryProperty.CustomField2:
                        value = txtCustomValue2.Text;
                        break;
                    case MandatoryProperty.CustomField3:
                        value = txtCustomValue3.Text;
                        break;
                    case MandatoryProperty.CustomField4:
                        value = txtCustomValue4.Buffer.Text;
                        break;
                    case MandatoryProperty.CustomField5:
                        value = txtCustomValue5.Buffer.Text;
                        break;
                    default:
                        continue;
                }

                if (!TemplateManager.VerifyMandatoryProperty(mandatoryProperty, value))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checking the box masks the value's characters and makes the entry insensitive;
        /// unchecking restores both.
        /// </summary>
        private void OnVisibility1Toggle(object sender, EventArgs args) => txtCustomValue1.Visibility = txtCustomValue1.Sensitive = !chkVisible1.Active;

        private void OnVisibility2Toggle(object sender, EventArgs args) => txtCustomValue2.Visibility = txtCustomValue2.Sensitive = !chkVisible2.Active;

        private void OnVisibility3Toggle(object sender, EventArgs args) => txtCustomValue3.Visibility = txtCustomValue3.Sensitive = !chkVisible3.Active;
    }
}
