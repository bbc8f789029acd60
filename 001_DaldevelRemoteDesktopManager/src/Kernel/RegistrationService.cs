using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// The registration of the program. Nothing registers a serial here, so the program runs as
    /// the free edition: the enterprise edition and licensed features are refused.
    /// </summary>
    public static class RegistrationService
    {
        public static bool IsEnterpriseEdition => false;

        public static bool IsFreeEdition => string.IsNullOrEmpty(Serial);

        /// <summary>
        /// The registered serial; null when the program is not registered.
        /// </summary>
        public static string Serial => null;

        public static string GetLicenseWarningMessage(LicenseWarningType licenseWarningType)
        {
            switch (licenseWarningType)
            {
                case LicenseWarningType.ExpiringSoon:
                    return MsgResources.YourLicenseExpiresSoon;
                case LicenseWarningType.Expiring:
                    return MsgResources.SomeLicensesExpireSoon;
                case LicenseWarningType.Expired:
                    return MsgResources.SomeLicensesAreExpired;
                default:
                    return MsgResources.YourLicenseIsInvalid;
            }
        }

        public static string GetNotLicensedWarningMessage(ProductLicense.ProductTypes productType, string productName)
            => string.Format(MsgResources.TheFeatureXIsNotLicensed, productName);

        public static bool IsLicensed(ProductLicense.ProductTypes productType) => false;

        public static bool ValidateEnterprise() => IsEnterpriseEdition;
    }
}
