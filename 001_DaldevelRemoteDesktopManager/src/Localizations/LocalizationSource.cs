using System.Globalization;
using System.Linq;
using System.Resources;

namespace Daldevel.RemoteDesktopManager.Localizations
{
    /// <summary>
    /// Finds the text of a key in the program's string resources.
    /// </summary>
    public class LocalizationSource
    {
        private readonly ResourceManager[] resourceManagers;

        public LocalizationSource(params ResourceManager[] resourceManagers)
        {
            this.resourceManagers = resourceManagers;
        }

        /// <summary>
        /// The text of the key in the current UI culture, or the key itself when it has none.
        /// </summary>
        public string GetTranslation(string key)
            => this.GetTranslationWithNull(key, CultureInfo.CurrentUICulture) ?? key;

        /// <summary>
        /// The text of the key in the culture, or null when it has none.
        /// </summary>
        public string GetTranslationWithNull(string key, CultureInfo culture)
            => string.IsNullOrEmpty(key) ? null : this.resourceManagers.Select(m => m.GetString(key, culture)).FirstOrDefault(text => text != null);
    }
}
