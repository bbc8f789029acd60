namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The features a licence can grant.
    /// </summary>
    public static class ProductLicense
    {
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
