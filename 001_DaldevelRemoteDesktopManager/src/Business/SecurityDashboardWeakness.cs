/*
 * Names the settings the security dashboard scores. The members take the default values 0 upward
 * in declaration order, so a name inserted between others changes the number of every name after
 * it.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings the security dashboard scores.
    /// </summary>
    public enum SecurityDashboardWeakness
    {
        AESForZipEncryption,
        AllowOffline,
        AllowPasswordVariable,
        ApplicationPasswordEncryption,
        ForceMfa,
        HttpsEnabled,
        IgnoreAppCertificateErrors,
        LegacySecurity,
        LogUserVaultActivities,
        MasterkeyConfigured,
        MfaSmsOrEmail,
        MinimalVersion,
        PwStrengthEngine,
        PwTemplate,
        RDPAuthLevel,
        RiskyEvents,
        SecurityProvider,
        SqlEncryption,
        TransparentDataEncryption,
        VaultLocked,
    }
}
