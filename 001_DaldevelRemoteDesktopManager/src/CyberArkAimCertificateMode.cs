/*
 * Two certificate modes: None, with value 0, and Manual, with value 1.
 */
namespace Daldevel.RemoteDesktopManager
{
    public enum CyberArkAimCertificateMode
    {
        None,
        Manual,
    }
}
