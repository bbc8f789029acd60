namespace System.Windows.Forms
{
    /// <summary>
    /// The answer of a dialog (shim of the Windows Forms enum, same values).
    /// </summary>
    public enum DialogResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Abort = 3,
        Retry = 4,
        Ignore = 5,
        Yes = 6,
        No = 7,
    }
}
