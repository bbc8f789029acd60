namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The engine that rates password strength.
    /// </summary>
    public enum PasswordStrengthCalculator
    {
        None,
        Auto,
        Google,
        ZXCvbn,
        Zxcvbn = ZXCvbn,

        /// <summary>
        /// The engine used unless another is chosen: zxcvbn, as the security dashboard rates it.
        /// </summary>
        Default = ZXCvbn,
    }
}
