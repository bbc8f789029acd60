namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The kind of an entry. Names that stand for the same kind share one value.
    /// </summary>
    public enum ConnectionType
    {
        Computer,
        AzureBlobStorage,
        BeyondTrustPasswordSafe,
        BoxNetFile,
        ControlUp,
        Credential,
        CredentialConnexion = Credential,
        CyberArkDashboard,
        CyberArkJump,
        CyberArkPSM,
        DataEntry,
        DeskRoll,
        Document,
        EnterpriseConnections,
        EntryTemplate,
        ExternalChromeRemoteDesktop,
        FileExplorer,
        Group,
        PatternFolderConnection = Group,
        Folder = Group,
        GoToMeeting,
        HTML5,
        LMIMeeting,
        LPTPrinter,
        LogMeInMeeting,
        PortForward,
        PrivateKey,
        RemoteFile,
        Root,
        RootConnection = Root,
        VirtualConnectionUI = Root,
        Shortcut,
        Site,
        TCPPrinter,
        URL,
        VNCDCRelay,
        WebBrowser,
        ZohoAssistSession,
    }
}
