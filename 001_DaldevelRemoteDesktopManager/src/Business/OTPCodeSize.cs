namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The number of digits of a one-time password.
    /// </summary>
    public enum OTPCodeSize
    {
        OTPCodeSize6,
        OTPCodeSize7,
        OTPCodeSize8,
    }
}
