/*
 * Static facade over LocalizationService for the current language, date format and cultures. It
 * also holds a small type that turns a culture name into display text for a language list.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using System.Globalization;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static class LocalizationManager
    {
        /// <summary>
        /// A language the program can show; the culture name is "" for the system's.
        /// </summary>
        internal class LanguageInfo
        {
            /// <summary>
            /// Null is accepted, and ToString treats it the same as an empty name.
            /// </summary>
            public LanguageInfo(string cultureName)
            {
                this.CultureName = cultureName;
            }

            public string CultureName { get; }

            /// <summary>
            /// A null or empty CultureName gives the default-label resource followed by
            /// OriginalCultureInfo's native name in parentheses. Any other name goes through
            /// CultureInfo.GetCultureInfo, which throws CultureNotFoundException for a name it does
            /// not know, so an invalid stored name fails here.
            /// </summary>
            public override string ToString()
                => string.IsNullOrEmpty(this.CultureName) ? $"{Properties.BusinessResources.DefaultBoolean_Default} ({OriginalCultureInfo.NativeName})" : CultureInfo.GetCultureInfo(this.CultureName).NativeName;
        }

        internal static string CurrentDateFormat => LocalizationService.CurrentDateFormat;

        internal static string CurrentLanguage => LocalizationService.CurrentLanguage;

        internal static CultureInfo InitialCultureInfo => LocalizationService.InitialCultureInfo;

        internal static LanguageInfo[] LanguageInfos => LocalizationService.LanguageInfos;

        internal static CultureInfo OriginalCultureInfo => LocalizationService.OriginalCultureInfo;

        internal static Localizations.LocalizationSource Source => LocalizationService.Source;

        internal static CultureInfo UICulture => LocalizationService.UICulture;

        internal static CultureInfo CreateCultureInfo(string cultureName)
            => LocalizationService.CreateCultureInfo(cultureName);

        internal static string GetEnumText<T>(T enumValue) 
            => LocalizationService.GetEnumText(enumValue);
    }
}
