using System.Globalization;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Countries by their two-letter ISO code.
    /// </summary>
    public class CountryService
    {
        /// <summary>
        /// The name of the country in the UI language; an unknown code is given back as it is.
        /// </summary>
        public static string GetCountryName(string countryCode)
        {
            if (string.IsNullOrWhiteSpace(countryCode))
            {
                return string.Empty;
            }

            try
            {
                return new RegionInfo(countryCode).DisplayName;
            }
            catch (System.ArgumentException)
            {
                return countryCode;
            }
        }
    }
}
