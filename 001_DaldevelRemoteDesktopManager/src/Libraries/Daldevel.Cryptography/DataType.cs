namespace Daldevel.Cryptography
{
    /// <summary>
    /// What an encrypted value holds, written in its header: key material, binary data, or a text
    /// such as a password.
    /// </summary>
    public enum DataType : byte
    {
        Key = 1,
        Data = 2,
        Password = 3,
    }
}
