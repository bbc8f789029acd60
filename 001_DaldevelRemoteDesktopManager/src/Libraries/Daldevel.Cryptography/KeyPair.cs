namespace Daldevel.Cryptography
{
    /// <summary>
    /// A P-256 key pair: the public key as SubjectPublicKeyInfo, the private key as PKCS#8.
    /// </summary>
    public class KeyPair
    {
        public byte[] PrivateKey { get; set; }

        public byte[] PublicKey { get; set; }
    }
}
