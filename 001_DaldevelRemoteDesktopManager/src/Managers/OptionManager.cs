/*
 * Static facade over OptionService for the option sets (general, encryption, extension and
 * sensitive) and for loading defaults, backing up the option file name and saving. Properties read
 * the service's objects on every access, and methods forward unchanged.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Kernel;
using System;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static class OptionManager
    {
        internal static OptionEncryption OptionEncryption => OptionService.OptionEncryption;

        internal static OptionExtension OptionExtension => OptionService.OptionExtension;

        internal static IOption Options => OptionService.Options;

        internal static OptionSensitive OptionSensitive => OptionService.OptionSensitive;

        /// <summary>
        /// This is the only writable member here: setting it writes straight into
        /// OptionService.OptionsLoaded, so every reader of the flag, through either class, sees the
        /// change.
        /// </summary>
        internal static bool OptionsLoaded
        {
            get => OptionService.OptionsLoaded;
            set => OptionService.OptionsLoaded = value;
        }

        internal static void BackupCurrentOptionFileName()
            => OptionService.BackupCurrentOptionFileName();

        internal static void LoadDefaultOption()
            => OptionService.LoadDefaultOption();

        internal static void SaveOptions(bool forceSave = false)
            => OptionService.SaveOptions(forceSave);

        internal static void SaveOptionsSensitive()
            => OptionService.SaveOptionsSensitive();

        internal static void AddBeforeSaveAllOptionExtension(EventHandler beforeSaveAllOptionExtension)
            => OptionService.AddBeforeSaveAllOptionExtension(beforeSaveAllOptionExtension);
    }
}
