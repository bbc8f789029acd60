namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A licence of a product, by its serial, and the features a licence can grant.
    /// </summary>
    public class ProductLicense
    {
        /// <summary>
        /// The serial of the licence.
        /// </summary>
        public string Key { get; set; }

        public enum ProductTypes
        {
            EnterpriseFeatureCyberArkAim,
        }

        /// <summary>
        /// The names of the features, as the licence messages show them.
        /// </summary>
        public static class ProductNames
        {
            public const string FeatureCyberArkAim = "CyberArk AIM";
        }
    }
}
