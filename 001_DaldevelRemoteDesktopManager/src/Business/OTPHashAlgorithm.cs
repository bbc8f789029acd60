namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The hash a one-time password is computed with.
    /// </summary>
    public enum OTPHashAlgorithm
    {
        SHA1,
        SHA256,
        SHA512,
    }
}
