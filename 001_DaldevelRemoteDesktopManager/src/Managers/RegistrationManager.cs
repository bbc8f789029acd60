/*
 * Answers license questions for the Managers code by forwarding every call, arguments unchanged,
 * to RegistrationService; nothing is cached here, so each property read asks the service again and
 * reflects its current state.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Static pass-through to RegistrationService.
    /// </summary>
    static class RegistrationManager
    {
        internal static bool IsFreeEdition => RegistrationService.IsFreeEdition;

        internal static string Serial => RegistrationService.Serial;

        internal static string GetLicenseWarningMessage(LicenseWarningType licenseWarningType)
            => RegistrationService.GetLicenseWarningMessage(licenseWarningType);

        /// <summary>
        /// Both the product type and its display name go to the service, which builds the whole
        /// message text.
        /// </summary>
        internal static string GetNotLicensedWarningMessage(ProductLicense.ProductTypes productType, string productName)
            => RegistrationService.GetNotLicensedWarningMessage(productType, productName);

        internal static bool IsLicensed(ProductLicense.ProductTypes productType)
            => RegistrationService.IsLicensed(productType);

        internal static bool ValidateEnterprise() => RegistrationService.ValidateEnterprise();
    }
}
