using System;

namespace Daldevel.Cryptography
{
    /// <summary>
    /// An encrypted value that cannot be opened: a wrong key, a damaged value or a value of
    /// another format.
    /// </summary>
    public class DaldevelCryptoException : Exception
    {
        public DaldevelCryptoException(string message)
            : base(message)
        {
        }

        public DaldevelCryptoException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
