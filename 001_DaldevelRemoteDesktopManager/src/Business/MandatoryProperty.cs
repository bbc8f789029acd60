namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A field of an entry that a template requires to be filled.
    /// </summary>
    public enum MandatoryProperty
    {
        CustomField1,
        CustomField2,
        CustomField3,
        CustomField4,
        CustomField5,
    }
}
