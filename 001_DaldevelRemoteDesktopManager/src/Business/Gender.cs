namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The gender of a contact or a passport holder.
    /// </summary>
    public enum Gender
    {
        Unknow,
        Male,
        Female,
    }
}
