namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What an rdm:// link asks for.
    /// </summary>
    public enum ProtocolHandlerAction
    {
        None,
        Open,
        Find,
        View,
        Edit,
        Select,
        OpenEntry,
        Approve,
        Reject,
        ApprovePAM,
        /// <summary>
        /// An alias with the same value as ApprovePAM, so the next member, CheckInPAM, is still
        /// ApprovePAM plus one.
        /// </summary>
        PamApproveCheckoutRequest = ApprovePAM,
        CheckInPAM,
        /// <summary>
        /// PamForceCheckin is the same value as CheckInPAM under a second name.
        /// </summary>
        PamForceCheckin = CheckInPAM,
        License,
        Licenses,
        HideWarning,
        Url,
        Vaults,
        AccessRequest,
        TodoUpcoming,
        TodoOverdue,
        MacroKbmf,
        OpenTodoEntry,
    }
}
