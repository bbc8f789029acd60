/*
 * Turns a contact entry's meta information into the ordered rows of its HTML overview. Spacer rows
 * split the output into three blocks: identity and credentials, postal address, and ways to reach
 * the contact. Most rows are added whether or not they hold a value; only the expiration row
 * depends on its value being set. Whether the password may be revealed depends on the export mode
 * and the security settings.
 */
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business.Utils;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class ContactConnectorDescriptor : ConnectionConnectorDescriptor
    {
        public override OverviewRow[] ExportToHtml(Connection connection, HtmlExportParameters parameters)
        {
            var content = new List<OverviewRow>();

            // Missing input yields an empty array, never null.
            if (connection == null || parameters == null)
                return new OverviewRow[0];
            // Every row below reads from this one meta information object.
            var meta = connection.MetaInformation;

            // Rows are emitted in a fixed order, so reordering these calls changes the order in
            // the exported overview.
            content.Add(new OverviewRow()
            {
                ClassName = "Company",
                Label = Properties.UIResources.lblCompany,
                Value = meta.Company
            });

            content.Add(new OverviewRow()
            {
                ClassName = "FirstName",
                Label = Properties.UIResources.lblFirstName,
                Value = meta.FirstName
            });

            content.Add(new OverviewRow()
            {
                ClassName = "LastName",
                Label = Properties.UIResources.lblLastName,
                Value = meta.LastName
            });

            // Expiration is the only row skipped when empty. GetRowValueDate formats it with its
            // second argument set to true.
            if (meta.Expiration.HasValue)
            {
                content.Add(new OverviewRow()
                {
                    ClassName = "Expiration",
                    Label = Properties.UIResources.lblExpiration,
                    Value = HtmlExportManager.GetRowValueDate(meta.Expiration, true)
                });
            }

            // The user name, domain and password here are the contact's own fields, not the host
            // credentials used by connection entries.
            content.Add(new OverviewRow()
            {
                ClassName = "UserName",
                Label = Properties.UIResources.lblUserName,
                Value = meta.ContactUsername
            });
            
            content.Add(new OverviewRow()
            {
                ClassName = "Domain",
                Label = Properties.UIResources.lblDomain,
                Value = meta.ContactDomain
            });

            // The password row is always added, even in shared viewing, where the reveal argument
            // is false. That argument is true only when the mode is not shared viewing, revealing
            // is not globally disabled, and AllowRevealPassword passes for this entry.
            content.Add(new OverviewRowPassword(Properties.UIResources.lblPassword, meta.ContactPassword, parameters.Password,
                parameters.Mode != HtmlExportMode.SharedViewing && !SecurityManager.RevealPasswordDisabled &&
                SecurityManager.AllowRevealPassword(connection, false)));

            // The Unknow gender value becomes an empty string instead of its localized enum text.
            content.Add(new OverviewRow()
            {
                ClassName = "Gender",
                Label = Properties.UIResources.lblGender,
                Value = meta.Gender != Gender.Unknow ? LocalizationManager.GetEnumText(meta.Gender) : string.Empty
            });

            content.Add(new OverviewRow()
            {
                ClassName = "JobTitle",
                Label = Properties.UIResources.lblJobTitle,
                Value = meta.Title
            });

            // A spacer row separates the identity block from the postal address.
            content.Add(new OverviewRowSpace());
            
            content.Add(new OverviewRow()
            {
                ClassName = "Address",
                Label = Properties.UIResources.lblAddress,
                Value = meta.Address
            });

            content.Add(new OverviewRow()
            {
                ClassName = "City",
                Label = Properties.UIResources.lblCity,
                Value = meta.City
            });

            content.Add(new OverviewRow()
            {
                ClassName = "State",
                Label = Properties.UIResources.lblState,
                Value = meta.State
            });

            content.Add(new OverviewRow()
            {
                ClassName = "ZipCode",
                Label = Properties.UIResources.lblZipCode,
                Value = meta.ZipCode
            });

            content.Add(new OverviewRow()
            {
                ClassName = "Country",
                Label = Properties.UIResources.lblCountry,
                Value = meta.Country
            });

            // A second spacer starts the block of ways to reach the contact.
            content.Add(new OverviewRowSpace());
            
            // Link rows build their href by putting a scheme in front of the raw value, so an
            // empty Email still produces the href "mailto:".
            content.Add(new OverviewRowHref()
            {
                ClassName = "Email",
                Label = Properties.UIResources.lblEmail,
                Value = meta.Email,
                Href = "mailto:" + meta.Email,
                ButtonSvg = ImageResources.GetSvgRaw(Managers.SvgNames.OpenWeb)
            });

            // All three phone rows use the tel: scheme and the same telephone icon, and the value
            // is not reformatted.
            content.Add(new OverviewRowHref()
            {
                ClassName = "Phone",
                Label = Properties.UIResources.lblPhone,
                Value = meta.Phone,
                Href = "tel:" + meta.Phone,
                ButtonSvg = ImageResources.GetSvgRaw(Managers.SvgNames.Telephone)
            });

            content.Add(new OverviewRowHref()
            {
                ClassName = "WorkPhone",
                Label = Properties.UIResources.lblWorkPhone,
                Value = meta.WorkPhone,
                Href = "tel:" + meta.WorkPhone,
                ButtonSvg = ImageResources.GetSvgRaw(Managers.SvgNames.Telephone)
            });

            content.Add(new OverviewRowHref()
            {
                ClassName = "CelPhone",
                Label = Properties.UIResources.lblCell,
                Value = meta.Cell,
                Href = "tel:" + meta.Cell,
                ButtonSvg = ImageResources.GetSvgRaw(Managers.SvgNames.Telephone)
            });

            // Fax is a plain row with no link or button.
            content.Add(new OverviewRow()
            {
                ClassName = "Fax",
                Label = Properties.UIResources.lblFax,
                Value = meta.Fax
            });

            // Skype uses the callto: scheme.
            content.Add(new OverviewRowHref()
            {
                ClassName = "Skype",
                Label = Properties.UIResources.lblSkype,
                Value = meta.Skype,
                Href = "callto:" + meta.Skype,
                ButtonSvg = ImageResources.GetSvgRaw(Managers.SvgNames.Skype)
            });

            // The website value is used as the href unchanged, with no scheme added.
            content.Add(new OverviewRowHref()
            {
                ClassName = "WebSite",
                Label = Properties.UIResources.lblWebsite,
                Value = meta.Website,
                Href = meta.Website,
                ButtonSvg = ImageResources.GetSvgRaw(Managers.SvgNames.OpenWeb)
            });

            return content.ToArray();
        }
    }
}
