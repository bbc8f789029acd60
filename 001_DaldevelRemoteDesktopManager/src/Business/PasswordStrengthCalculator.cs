namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The engine that rates password strength.
    /// </summary>
    public enum PasswordStrengthCalculator
    {
        None,
        Default,
        Auto,
        Google,
        ZXCvbn,
        Zxcvbn = ZXCvbn,
    }
}
