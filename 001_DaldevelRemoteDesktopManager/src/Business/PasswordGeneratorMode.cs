namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What a password template generates.
    /// </summary>
    public enum PasswordGeneratorMode
    {
        Password,
    }
}
