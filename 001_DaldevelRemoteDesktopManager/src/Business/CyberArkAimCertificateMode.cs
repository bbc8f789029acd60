namespace Daldevel.RemoteDesktopManager.Business
{
    public enum CyberArkAimCertificateMode
    {
        None,
        Manual,
    }
}
