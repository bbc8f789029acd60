/*
 * Seals and opens byte values under a symmetric key or to a P-256 public key, in the header format
 * the class comment describes. On the way in, the public members go through Seal or
 * EncryptAsymmetric to SealGcm. On the way out, they go through ReadHeader and then OpenGcm. Both
 * GCM helpers authenticate everything before the nonce, so a changed header, length field or
 * ephemeral key fails the tag check. Crypto and range errors from the library are rethrown as
 * DaldevelCryptoException. Opening checks the magic bytes and the scheme but not the DataType
 * byte, while HasHeader checks the type but not the scheme.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Daldevel.Cryptography
{
    /// <summary>
    /// Encryption under keys. A value starts with a four-byte header: two magic bytes, the
    /// <see cref="DataType"/> and the scheme. Scheme 1 is AES-256-GCM under a 32-byte key
    /// (header, 12-byte nonce, 16-byte tag, cipher text); scheme 2 is ECIES over P-256: a new key
    /// pair agrees a secret with the public key, HKDF-SHA256 draws the AES-256-GCM key from it,
    /// and the new public key travels before the nonce. The header is authenticated with the
    /// cipher text.
    /// </summary>
    public static partial class Managed
    {
        private const int HeaderSize = 4;
        private const byte Magic1 = 0xD1;
        private const byte Magic2 = 0x5E;
        private const int NonceSize = 12;
        /// <summary>
        /// The scheme byte sits at index 3. ReadHeader refuses a value whose scheme differs from
        /// the one the caller expects, so a symmetric value cannot be opened as an asymmetric one,
        /// or the reverse.
        /// </summary>
        private const byte SchemeAsymmetric = 2;
        private const byte SchemeSymmetric = 1;
        private const int TagSize = 16;

        /// <summary>
        /// HKDF info string; any change to it changes every derived key, and values sealed with the
        /// old string no longer open.
        /// </summary>
        private static readonly byte[] KdfInfo = Encoding.ASCII.GetBytes("Daldevel.Cryptography.ECIES");

        /// <summary>
        /// Same as DecryptWithKey: any DataType is accepted as long as the scheme is 1.
        /// </summary>
        public static byte[] Decrypt(byte[] data, byte[] key) => DecryptWithKey(data, key);

        /// <summary>
        /// Opens a value encrypted to the public key of <paramref name="privateKey"/> (PKCS#8).
        /// </summary>
        public static byte[] DecryptAsymmetric(byte[] data, byte[] privateKey)
        {
            ReadHeader(data, SchemeAsymmetric);

            try
            {
                var offset = HeaderSize;
                // Two-byte big-endian length of the ephemeral public key. A P-256
                // SubjectPublicKeyInfo is 91 bytes, giving 0x00 0x5B, so the nonce starts at 4 + 2
                // + 91 = 97.
                var publicKeySize = (data[offset] << 8) | data[offset + 1];
                offset += 2;
                var ephemeralPublicKey = data.AsSpan(offset, publicKeySize).ToArray();
                offset += publicKeySize;

                using var ecdh = ECDiffieHellman.Create();
                // The curve comes from the PKCS#8 key itself, and the ephemeral key read next must
                // be on that same curve for the agreement to succeed.
                ecdh.ImportPkcs8PrivateKey(privateKey, out _);
                using var other = ECDiffieHellman.Create();
                other.ImportSubjectPublicKeyInfo(ephemeralPublicKey, out _);
                // The ephemeral public key is the HKDF salt here as in EncryptAsymmetric, so both
                // sides draw the same 32-byte AES key.
                var aesKey = DeriveKey(ecdh.DeriveRawSecretAgreement(other.PublicKey), ephemeralPublicKey);

                // Everything before offset (header, length bytes and ephemeral key) is the
                // associated data.
                return OpenGcm(data, offset, aesKey);
            }
            catch (Exception e) when (e is CryptographicException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                // A length field that runs past the end of the value surfaces as an
                // ArgumentException or IndexOutOfRangeException. It is reported here the same way
                // as a wrong key.
                throw new DaldevelCryptoException("The value cannot be opened with this private key.", e);
            }
        }

        /// <summary>
        /// Opens a value encrypted under <paramref name="key"/>; without a key there is nothing to
        /// open with, and the result is null.
        /// </summary>
        public static byte[] DecryptWithKey(byte[] data, byte[] key)
        {
            // A null or empty key returns null instead of throwing, while malformed data with a
            // key throws, so callers must handle both outcomes.
            if (data == null || key == null || key.Length == 0)
            {
                return null;
            }

            ReadHeader(data, SchemeSymmetric);

            try
            {
                // Example: a 10-byte plain text comes out of a 42-byte value, made of 4 header, 12
                // nonce, 16 tag and 10 cipher-text bytes.
                return OpenGcm(data, HeaderSize, key);
            }
            catch (Exception e) when (e is CryptographicException || e is ArgumentException)
            {
                throw new DaldevelCryptoException("The value cannot be opened with this key.", e);
            }
        }

        /// <summary>
        /// Invalid base64 throws from Utils.DecodeFromBase64 before the key is looked at, even when
        /// the key is null.
        /// </summary>
        public static byte[] DecryptWithKey(string base64, byte[] key)
            => DecryptWithKey(base64 == null ? null : Utils.DecodeFromBase64(base64), key);

        public static string DecryptWithKeyAsUtf8String(byte[] data, byte[] key)
        {
            var bytes = DecryptWithKey(data, key);
            // A null result passes through, so a missing key gives a null string rather than an
            // empty one.
            return bytes == null ? null : Utils.ByteArrayToUtf8String(bytes);
        }

        public static string DecryptWithKeyAsUtf8String(string base64, byte[] key)
            => DecryptWithKeyAsUtf8String(base64 == null ? null : Utils.DecodeFromBase64(base64), key);

        /// <summary>
        /// Marks the value as DataType.Key, while EncryptWithKey on bytes marks it Data. Only
        /// HasHeader and ValidateHeaderFromBase64 tell the two apart.
        /// </summary>
        public static byte[] Encrypt(byte[] data, byte[] key) => Seal(data, key, DataType.Key);

        /// <summary>
        /// Encrypts to the public key <paramref name="publicKey"/> (SubjectPublicKeyInfo).
        /// </summary>
        public static byte[] EncryptAsymmetric(byte[] data, byte[] publicKey)
        {
            try
            {
                using var recipient = ECDiffieHellman.Create();
                recipient.ImportSubjectPublicKeyInfo(publicKey, out _);
                // A fresh key pair on each call makes two encryptions of the same data differ;
                // only its public part is kept in the output.
                using var ephemeral = ECDiffieHellman.Create(ECCurve.NamedCurves.nistP256);
                var ephemeralPublicKey = ephemeral.ExportSubjectPublicKeyInfo();
                var aesKey = DeriveKey(ephemeral.DeriveRawSecretAgreement(recipient.PublicKey), ephemeralPublicKey);

                // The prefix is the header, two length bytes and the ephemeral key. With a 91-byte
                // key it is 97 bytes, and SealGcm appends 12 + 16 + data length bytes.
                var prefix = new byte[HeaderSize + 2 + ephemeralPublicKey.Length];
                WriteHeader(prefix, DataType.Key, SchemeAsymmetric);
                // Big-endian, matching the read in DecryptAsymmetric.
                prefix[HeaderSize] = (byte)(ephemeralPublicKey.Length >> 8);
                prefix[HeaderSize + 1] = (byte)ephemeralPublicKey.Length;
                ephemeralPublicKey.CopyTo(prefix, HeaderSize + 2);

                return SealGcm(prefix, data, aesKey);
            }
            catch (CryptographicException e)
            {
                throw new DaldevelCryptoException("The public key cannot be used.", e);
            }
        }

        public static byte[] EncryptWithKey(byte[] data, byte[] key) => Seal(data, key, DataType.Data);

        /// <summary>
        /// The text is UTF-8 encoded, with null treated as empty, and marked DataType.Password;
        /// DecryptWithKeyAsUtf8String reverses it.
        /// </summary>
        public static byte[] EncryptWithKey(string text, byte[] key) => Seal(Utils.StringToUtf8ByteArray(text), key, DataType.Password);

        public static string EncryptWithKeyAsBase64String(byte[] data, byte[] key) => Utils.EncodeToBase64String(EncryptWithKey(data, key));

        public static string EncryptWithKeyAsBase64String(string text, byte[] key) => Utils.EncodeToBase64String(EncryptWithKey(text, key));

        /// <summary>
        /// Returns random bytes of the given length. AesGcm accepts only 16, 24 or 32 bytes, and
        /// the format expects 32.
        /// </summary>
        public static byte[] GenerateKey(int size) => RandomNumberGenerator.GetBytes(size);

        public static KeyPair GenerateKeyPair()
        {
            using var ecdh = ECDiffieHellman.Create(ECCurve.NamedCurves.nistP256);
            // The public part feeds EncryptAsymmetric and the private part feeds
            // DecryptAsymmetric.
            return new KeyPair { PublicKey = ecdh.ExportSubjectPublicKeyInfo(), PrivateKey = ecdh.ExportPkcs8PrivateKey() };
        }

        /// <summary>
        /// True when <paramref name="data"/> begins with a header of this format and of
        /// <paramref name="dataType"/>.
        /// </summary>
        internal static bool HasHeader(byte[] data, DataType dataType)
            => data != null && data.Length >= HeaderSize + NonceSize + TagSize && data[0] == Magic1 && data[1] == Magic2 && data[2] == (byte)dataType;

        /// <summary>
        /// A 32-byte output gives the AES-256 key.
        /// </summary>
        private static byte[] DeriveKey(byte[] secret, byte[] salt) => HKDF.DeriveKey(HashAlgorithmName.SHA256, secret, 32, salt, KdfInfo);

        private static byte[] OpenGcm(byte[] data, int offset, byte[] key)
        {
            // From offset the value holds a 12-byte nonce, a 16-byte tag, then the cipher text to
            // the end. GCM adds no padding, so the plain text is as long as the cipher text.
            var nonce = data.AsSpan(offset, NonceSize);
            var tag = data.AsSpan(offset + NonceSize, TagSize);
            var cipher = data.AsSpan(offset + NonceSize + TagSize);
            var plain = new byte[cipher.Length];
            using var gcm = new AesGcm(key, TagSize);
            // A wrong key or any changed byte throws a CryptographicException from the tag check,
            // and no plain text is returned.
            gcm.Decrypt(nonce, cipher, tag, plain, data.AsSpan(0, offset));
            return plain;
        }

        private static void ReadHeader(byte[] data, byte scheme)
        {
            // 32 bytes is the shortest symmetric value: header, nonce and tag around an empty
            // plain text.
            if (data == null || data.Length < HeaderSize + NonceSize + TagSize || data[0] != Magic1 || data[1] != Magic2)
            {
                throw new DaldevelCryptoException("The value is not an encrypted value.");
            }

            if (data[3] != scheme)
            {
                throw new DaldevelCryptoException("The value is encrypted with another scheme.");
            }
        }

        private static byte[] Seal(byte[] data, byte[] key, DataType dataType)
        {
            // Unlike DecryptWithKey, a missing key throws here instead of returning null.
            if (key == null || key.Length == 0)
            {
                throw new DaldevelCryptoException("No key to encrypt with.");
            }

            var header = new byte[HeaderSize];
            WriteHeader(header, dataType, SchemeSymmetric);

            try
            {
                // Null data is sealed as empty, so it later opens as an empty array, not null.
                return SealGcm(header, data ?? Array.Empty<byte>(), key);
            }
            catch (Exception e) when (e is CryptographicException || e is ArgumentException)
            {
                throw new DaldevelCryptoException("The key cannot be used.", e);
            }
        }

        /// <summary>
        /// The prefix (header and anything before the nonce), then nonce, tag and cipher text; the
        /// prefix is authenticated.
        /// </summary>
        private static byte[] SealGcm(byte[] prefix, byte[] data, byte[] key)
        {
            // The cipher text and tag are written straight into their slots of result, so there is
            // no extra copy.
            var result = new byte[prefix.Length + NonceSize + TagSize + data.Length];
            prefix.CopyTo(result, 0);
            var nonce = result.AsSpan(prefix.Length, NonceSize);
            // A new random nonce on every call, since a nonce must never repeat under the same GCM
            // key.
            RandomNumberGenerator.Fill(nonce);
            using var gcm = new AesGcm(key, TagSize);
            // The prefix is the associated data, matching OpenGcm, which authenticates data before
            // its offset.
            gcm.Encrypt(nonce, data, result.AsSpan(prefix.Length + NonceSize + TagSize), result.AsSpan(prefix.Length + NonceSize, TagSize), prefix);
            return result;
        }

        private static void WriteHeader(byte[] buffer, DataType dataType, byte scheme)
        {
            buffer[0] = Magic1;
            buffer[1] = Magic2;
            buffer[2] = (byte)dataType;
            buffer[3] = scheme;
        }
    }
}
