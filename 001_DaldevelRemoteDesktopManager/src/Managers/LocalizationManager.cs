using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using System.Globalization;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Static pass-through to LocalizationService.
    /// </summary>
    static class LocalizationManager
    {
        internal static CultureInfo OriginalCultureInfo => LocalizationService.OriginalCultureInfo;

        internal static Localizations.LocalizationSource Source => LocalizationService.Source;

        /// <summary>
        /// The generic argument is inferred from enumValue and passed through to the service.
        /// </summary>
        internal static string GetEnumText<T>(T enumValue) 
            => LocalizationService.GetEnumText(enumValue);
    }
}
