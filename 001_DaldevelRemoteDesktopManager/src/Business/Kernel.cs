/*
 * Lets the business files reach the Kernel services through short names by forwarding each one to
 * the same-named member of the Daldevel.RemoteDesktopManager.Kernel namespace. The two properties
 * and the static nested classes are read-through: each access returns whatever the real service
 * holds at that moment, and nothing is stored here. The non-static nested classes add nothing, so
 * names reached through them are inherited from the real service unchanged.
 */
using Daldevel.RemoteDesktopManager.Business.Options;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The Kernel services as the business files name them ("Kernel.X"): inside this namespace
    /// "Kernel" means this class, so it holds the connector factory as a value and a class for
    /// each service they call.
    /// </summary>
    public static class Kernel
    {
        public static Core.IConnectorFactory ConnectorFactory => Daldevel.RemoteDesktopManager.Kernel.ConnectorFactory.Factory;

        public static Daldevel.RemoteDesktopManager.Kernel.DocumentTypeService DocumentTypeService => Daldevel.RemoteDesktopManager.Kernel.DocumentTypeService.Instance;

        public class ConnectionOverrideService : Daldevel.RemoteDesktopManager.Kernel.ConnectionOverrideService
        {
        }

        public class ConnectionTypeService : Daldevel.RemoteDesktopManager.Kernel.ConnectionTypeService
        {
        }

        public class CountryService : Daldevel.RemoteDesktopManager.Kernel.CountryService
        {
        }

        public class PrivateConnectionService : Daldevel.RemoteDesktopManager.Kernel.PrivateConnectionService
        {
        }

        public class TemplateService : Daldevel.RemoteDesktopManager.Kernel.TemplateService
        {
        }

        /// <summary>
        /// A static wrapper rather than a subclass, so only these three values of the data source
        /// service are reachable through it.
        /// </summary>
        public static class DataSourceService
        {
            public static DataSources.BaseConnectionDataSource DataSource => Daldevel.RemoteDesktopManager.Kernel.DataSourceService.DataSource;

            public static DataSourceUserSettings UserSettings => Daldevel.RemoteDesktopManager.Kernel.DataSourceService.UserSettings;

            public static string DBID => Daldevel.RemoteDesktopManager.Kernel.DataSourceService.DBID;
        }

        public static class LocalizationService
        {
            public static string GetEnumText<T>(T enumValue) => Daldevel.RemoteDesktopManager.Kernel.LocalizationService.GetEnumText(enumValue);
        }

        public static class ReportService
        {
            public static ReportDescriptor GetReportDescriptor(System.Guid reportID) => Daldevel.RemoteDesktopManager.Kernel.ReportService.GetReportDescriptor(reportID);
        }

        /// <summary>
        /// Options is read anew on each access, so a replaced options object is seen at once.
        /// </summary>
        public static class OptionService
        {
            public static IOption Options => Daldevel.RemoteDesktopManager.Kernel.OptionService.Options;
        }
    }
}
