using System;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings of the current user in a data source, chiefly the credentials of "My account
    /// settings" for the outside services. Every other public property of this class is such a
    /// credential; the save locations say where they are kept.
    /// </summary>
    [Serializable]
    public class DataSourceUserSettings
    {
        public string AzureKeyVaultClientID { get; set; }

        public string AzureKeyVaultClientSecret { get; set; }

        public BitwardenAuthenticationMode BitwardenAuthenticationMode { get; set; }

        public string BitwardenClientID { get; set; }

        public string BitwardenClientSecret { get; set; }

        public string BitwardenPassword { get; set; }

        public string BitwardenUsername { get; set; }

        public string BoxNetPassword { get; set; }

        public string BoxNetUsername { get; set; }

        public string CyberArkAimApplicationID { get; set; }

        public CyberArkAimCertificateMode CyberArkAimCertificateMode { get; set; }

        public string CyberArkAimCertificateThumbprint { get; set; }

        public bool CyberArkAppendRSASecurIDCodeToPassword { get; set; }

        public string CyberArkPassword { get; set; }

        public string CyberArkRSASecurIDConnectionID { get; set; }

        public string CyberArkUsername { get; set; }

        public string DashlanePassword { get; set; }

        public string DashlaneUki { get; set; }

        public string DashlaneUsername { get; set; }

        public string DPSUsername { get; set; }

        public MyAccountSettingsSaveLocation GlobalSaveLocation { get; set; }

        public string KasperskyEmail { get; set; }

        public string KasperskyMasterPassword { get; set; }

        public string KasperskyPassword { get; set; }

        public string KeeperPassword { get; set; }

        public string KeeperUsername { get; set; }

        public bool OnePasswordKeepPasswordInMemory { get; set; }

        public string OnePasswordPassword { get; set; }

        public MyAccountSettingsSaveLocation OnePasswordSaveLocation { get; set; }

        public string OnePasswordSecretKey { get; set; }

        public string OnePasswordUsername { get; set; }

        /// <summary>
        /// True when no credential is set.
        /// </summary>
        [XmlIgnore]
        public bool IsEmpty => CredentialProperties.All(p => IsDefault(p.GetValue(this)));

        private static PropertyInfo[] CredentialProperties => typeof(DataSourceUserSettings).GetProperties()
            .Where(p => p.CanWrite && !p.Name.EndsWith("SaveLocation")).ToArray();

        /// <summary>
        /// Clears the credentials that follow the global save location of
        /// <paramref name="dataSourceUserSettings"/>.
        /// </summary>
        public void ClearMASCredentials(DataSourceUserSettings dataSourceUserSettings)
        {
            foreach (var property in MovedProperties(dataSourceUserSettings))
            {
                property.SetValue(this, property.PropertyType.IsValueType ? Activator.CreateInstance(property.PropertyType) : null);
            }
        }

        /// <summary>
        /// Copies from <paramref name="source"/> the credentials that follow the global save
        /// location of <paramref name="dataSourceUserSettings"/>.
        /// </summary>
        public void FillMASCredentials(DataSourceUserSettings source, DataSourceUserSettings dataSourceUserSettings)
        {
            if (source == null)
            {
                return;
            }

            foreach (var property in MovedProperties(dataSourceUserSettings))
            {
                property.SetValue(this, property.GetValue(source));
            }
        }

        private static bool IsDefault(object value)
            => value == null || value as string == string.Empty || (value.GetType().IsValueType && value.Equals(Activator.CreateInstance(value.GetType())));

        /// <summary>
        /// The credentials of services that have no save location of their own ("XSaveLocation"
        /// left at 0), so they follow the global one.
        /// </summary>
        private static PropertyInfo[] MovedProperties(DataSourceUserSettings dataSourceUserSettings)
        {
            var pinned = typeof(DataSourceUserSettings).GetProperties()
                .Where(p => p.Name.EndsWith("SaveLocation") && p.Name != nameof(GlobalSaveLocation) && (MyAccountSettingsSaveLocation)p.GetValue(dataSourceUserSettings) != 0)
                .Select(p => p.Name.Substring(0, p.Name.Length - "SaveLocation".Length))
                .ToArray();
            return CredentialProperties.Where(p => !pinned.Any(prefix => p.Name.StartsWith(prefix))).ToArray();
        }

        /// <summary>
        /// The user's personal private key, its pass phrase and the user name it signs in as.
        /// </summary>
        public string MyPersonalPrivateKeyData { get; set; }

        public string MyPersonalPrivateKeyPassPhrase { get; set; }

        public string MyPersonalPrivateKeyUsername { get; set; }

        public string GoogleDriveUsername { get; set; }

        public string HubPassword { get; set; }

        public string HubUsername { get; set; }

        public string PasswordStatePassword { get; set; }

        public string PasswordStateUsername { get; set; }

        public string PMProPassword { get; set; }

        public string PMProUsername { get; set; }

        public string TeamPassPassword { get; set; }

        public string TeamPassUsername { get; set; }

        public string PleasantPasswordPassword { get; set; }

        public string PleasantPasswordUsername { get; set; }

        public string SecretServerPassword { get; set; }

        public string SecretServerUsername { get; set; }
    }
}
