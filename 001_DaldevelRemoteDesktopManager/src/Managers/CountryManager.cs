/*
 * Lets managers look up a country's name from its code without calling the kernel service
 * directly.
 */
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Static pass-through to CountryService.
    /// </summary>
    static class CountryManager
    {
        /// <summary>
        /// The code is passed on as given, with no checking or caching here.
        /// </summary>
        internal static string GetCountryName(string countryCode) => CountryService.GetCountryName(countryCode);
    }
}
