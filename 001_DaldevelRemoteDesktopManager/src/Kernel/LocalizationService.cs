using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using Daldevel.RemoteDesktopManager.Localizations;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// The language of the program. The UI culture is chosen once at start from the language
    /// option ("" follows the system) and stays for the run.
    /// </summary>
    public static class LocalizationService
    {
        /// <summary>
        /// The culture of the system when the program started.
        /// </summary>
        public static readonly CultureInfo OriginalCultureInfo = CultureInfo.CurrentUICulture;

        public static readonly LocalizationSource Source = new LocalizationSource(UIResources.ResourceManager, MsgResources.ResourceManager, BusinessResources.ResourceManager);

        /// <summary>
        /// The language option the program started with; "" follows the system.
        /// </summary>
        public static string CurrentLanguage { get; private set; } = string.Empty;

        public static string CurrentDateFormat => UICulture.DateTimeFormat.ShortDatePattern;

        /// <summary>
        /// The culture the program started with.
        /// </summary>
        public static CultureInfo InitialCultureInfo { get; private set; } = OriginalCultureInfo;

        /// <summary>
        /// The languages the program can show: the system's and each one the program has texts
        /// for.
        /// </summary>
        internal static LocalizationManager.LanguageInfo[] LanguageInfos => new[] { new LocalizationManager.LanguageInfo(string.Empty) }
            .Concat(new[] { "en" }.Concat(TranslatedCultureNames()).Distinct().Select(name => new LocalizationManager.LanguageInfo(name)))
            .ToArray();

        public static CultureInfo UICulture => InitialCultureInfo;

        /// <summary>
        /// The culture of a language option; "" is the system's.
        /// </summary>
        public static CultureInfo CreateCultureInfo(string cultureName)
            => string.IsNullOrEmpty(cultureName) ? OriginalCultureInfo : CultureInfo.GetCultureInfo(cultureName);

        /// <summary>
        /// The text of an enum value: the resource "Type_Value", else the value's name.
        /// </summary>
        public static string GetEnumText<T>(T enumValue)
            => Source.GetTranslationWithNull($"{typeof(T).Name}_{enumValue}", UICulture) ?? enumValue?.ToString();

        /// <summary>
        /// Sets the language of the program for this run.
        /// </summary>
        public static void Initialize(string cultureName)
        {
            CurrentLanguage = cultureName ?? string.Empty;
            InitialCultureInfo = CreateCultureInfo(CurrentLanguage);
            CultureInfo.DefaultThreadCurrentUICulture = InitialCultureInfo;
            CultureInfo.CurrentUICulture = InitialCultureInfo;
        }

        /// <summary>
        /// The cultures of the satellite assemblies beside the program.
        /// </summary>
        private static string[] TranslatedCultureNames()
            => Directory.GetDirectories(AppContext.BaseDirectory)
                .Where(directory => Directory.GetFiles(directory, "*.resources.dll").Any())
                .Select(Path.GetFileName)
                .ToArray();
    }
}
