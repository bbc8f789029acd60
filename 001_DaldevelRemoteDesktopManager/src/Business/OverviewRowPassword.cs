namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// An overview line holding a secret: it is shown masked, and can be revealed only when
    /// <see cref="CanReveal"/>; with a <see cref="Key"/> the HTML carries it encrypted with that key.
    /// </summary>
    public class OverviewRowPassword : OverviewRow
    {
        public OverviewRowPassword(string label, string value, string key, bool canReveal)
        {
            this.ClassName = "Password";
            this.Label = label;
            this.Value = value;
            this.Key = key;
            this.CanReveal = canReveal;
        }

        public bool CanReveal { get; set; }

        public string Key { get; set; }
    }
}
