// Stand-in for the server's privileged access models (Daldevel.Server), written from the client's calls.
namespace Daldevel.Server.EntryNextAction
{
    /// <summary>
    /// What a user must do next to use a privileged credential.
    /// </summary>
    public enum EntryNextAction
    {
        None,
        CheckOut,
        WaitForApproval,
        CheckIn,
    }
}
