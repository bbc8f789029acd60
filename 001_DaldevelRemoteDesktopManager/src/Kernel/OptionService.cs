using System;
using System.IO;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Loads and saves the options files: the options and their extension in the user's settings
    /// folder. A save writes a file only when its content changed, unless it is forced.
    /// </summary>
    public static class OptionService
    {
        private static string savedExtension;
        private static string savedOptions;

        private static event EventHandler BeforeSaveAllOptionExtension;

        public static string GoogleAuthenticatorAccountNameOverride => Options.GoogleAuthenticatorAccountNameOverride;

        public static OptionEncryption OptionEncryption { get; } = new OptionEncryption();

        public static OptionExtension OptionExtension { get; private set; } = new OptionExtension();

        public static IOption Options { get; internal set; } = new Option();

        public static bool OptionsLoaded { get; set; }

        private static string OptionExtensionFileName => Path.ChangeExtension(FileService.CurrentOptionFileName, ".Extension.xml");

        public static void AddBeforeSaveAllOptionExtension(EventHandler beforeSaveAllOptionExtension)
            => BeforeSaveAllOptionExtension += beforeSaveAllOptionExtension;

        /// <summary>
        /// Keeps a copy of the options files beside them, ending in ".bak".
        /// </summary>
        public static void BackupCurrentOptionFileName()
        {
            Backup(FileService.CurrentOptionFileName);
            Backup(OptionExtensionFileName);
        }

        /// <summary>
        /// Puts every option and option extension back to its default; nothing is written until
        /// the next save.
        /// </summary>
        public static void LoadDefaultOption()
        {
            Options = new Option();
            OptionExtension = new OptionExtension();
        }

        /// <summary>
        /// Reads the options files; a missing file gives the defaults. When one of them does not
        /// load, both are kept aside under their backup names and the defaults are used.
        /// </summary>
        public static void LoadOptions()
        {
            try
            {
                Options = Load<Option>(FileService.CurrentOptionFileName, out savedOptions);
                OptionExtension = Load<OptionExtension>(OptionExtensionFileName, out savedExtension);
            }
            catch (InvalidOperationException exception)
            {
                LogManager.LogError(exception);
                OptionManager.BackupCurrentOptionFileName();
                OptionManager.LoadDefaultOption();
            }

            OptionsLoaded = true;
        }

        private static void Backup(string fileName)
        {
            if (File.Exists(fileName))
            {
                File.Copy(fileName, fileName + ".bak", true);
            }
        }

        public static void SaveOptions(bool forceSave)
        {
            BeforeSaveAllOptionExtension?.Invoke(null, EventArgs.Empty);
            savedOptions = Save(Options, FileService.CurrentOptionFileName, savedOptions, forceSave);
            savedExtension = Save(OptionExtension, OptionExtensionFileName, savedExtension, forceSave);
        }

        private static T Load<T>(string fileName, out string content) where T : new()
        {
            if (!File.Exists(fileName))
            {
                content = null;
                return new T();
            }

            content = File.ReadAllText(fileName);
            return SerializationManager.LoadObjectFromString<T>(content);
        }

        private static string Save(object value, string fileName, string savedContent, bool forceSave)
        {
            var content = SerializationManager.SaveObjectToString(value);
            if (forceSave || content != savedContent)
            {
                SerializationManager.SaveObjectToFile(value, fileName);
            }

            return content;
        }

        private static string savedSensitive;

        /// <summary>
        /// The sensitive options: the data sources and the local credentials.
        /// </summary>
        public static OptionSensitive OptionSensitive { get; private set; } = new OptionSensitive();

        /// <summary>
        /// Reads the sensitive options file; a missing file gives the local data source alone, and
        /// so does a file that does not load, which is kept aside under its backup name. A local
        /// data source made here is saved at once, so that its ID stays the same at the next start.
        /// </summary>
        public static void LoadOptionsSensitive()
        {
            try
            {
                OptionSensitive = Load<OptionSensitive>(FileService.DefaultConfigurationFileName, out savedSensitive);
            }
            catch (InvalidOperationException exception)
            {
                LogManager.LogError(exception);
                Backup(FileService.DefaultConfigurationFileName);
                OptionSensitive = new OptionSensitive();
            }

            var count = OptionSensitive.DataSourceList.Count;
            OptionSensitive.InitializeOptionsSensitive();
            OptionSensitive.IsLoaded = true;
            if (OptionSensitive.DataSourceList.Count != count)
            {
                SaveOptionsSensitive();
            }
        }

        public static void SaveOptionsSensitive()
        {
            savedSensitive = Save(OptionSensitive, FileService.DefaultConfigurationFileName, savedSensitive, false);
        }
    }
}
