/*
 * Provides password-based AES encryption and decryption over byte arrays and streams. It also
 * provides RSA signing and verification of data whose signature is appended at its end. Every AES
 * method builds its cipher the same way: CBC mode with PKCS7 padding, a key from CreateDerivedKey
 * and an IV from CreateIv. Both come only from the password and the fixed salt, so the ciphertext
 * carries no IV and decrypting needs nothing but the same password. The RSA methods read PEM keys
 * with BouncyCastle, and GetRSASignatureLength tells VerifySignedDbFile and StripSignature where
 * an appended signature begins.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Providers;
using System.Security.Cryptography;
using System.Text;
using BouncyCastle = Org.BouncyCastle;

namespace Melneto.Honeywell.ServiceTool.Logic.Domain.Providers
{
    public class EncryptionDecryptionProviderBouncy : IEncryptionDecryptionProvider
    {
        /// <summary>
        /// Feeds both key derivation and IV creation, so changing it changes every key and IV, and
        /// existing ciphertext no longer decrypts with the same password.
        /// </summary>
        private static readonly string _salt = "SALT_PLACEHOLDER";
        #region AES

        /// <summary>
        /// Pushes all of data through the transform into memory. FlushFinalBlock adds the padding
        /// on encryption or removes it on decryption; without it the output would lack its final
        /// block. With 16-byte blocks, 20 plaintext bytes become 32 ciphertext bytes, and 16 bytes
        /// also become 32, because PKCS7 always adds padding.
        /// </summary>
        private byte[] PerformCryptography(ICryptoTransform cryptoTransform, byte[] data)
        {
            using (var memoryStream = new MemoryStream())
            using (var cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write))
            {
                cryptoStream.Write(data, 0, data.Length);
                cryptoStream.FlushFinalBlock();
                return memoryStream.ToArray();
            }
        }

        public byte[] DecryptAes(byte[] data, string password)
        {
            using (var aes = Aes.Create())
            {
                int byteLength = aes.BlockSize / 8; // IV length depends on aes.BlockSize -> must be equal to the BlockSize; so allow only enough salt for at least one block.
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                // Key and IV both get byteLength bytes: AES has a 128-bit block, so that is 16
                // bytes and the key is AES-128.
                aes.Key = CreateDerivedKey(password, byteLength);
                aes.IV = CreateIv(byteLength);

                var decryptor = aes.CreateDecryptor(aes.Key, aes.IV);

                return PerformCryptography(decryptor, data);
            }
        }

        public async Task DecryptAes(Stream inputStream, Stream outputStream, string password)
        {
            using (var aesAlg = Aes.Create())
            {
                int byteLength = aesAlg.BlockSize / 8; // IV length depends on aes.BlockSize -> must be equal to the BlockSize; so allow only enough salt for at least one block.
                aesAlg.Mode = CipherMode.CBC;
                aesAlg.Padding = PaddingMode.PKCS7;
                aesAlg.Key = CreateDerivedKey(password, byteLength);
                aesAlg.IV = CreateIv(byteLength);

                ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                // Read mode: copying pulls ciphertext from inputStream and decrypts it on its way
                // to outputStream, and the padding is checked once input ends.
                using (CryptoStream csDecrypt = new CryptoStream(inputStream, decryptor, CryptoStreamMode.Read))
                {
                    await csDecrypt.CopyToAsync(outputStream);
                }

            }
        }

        public Stream DecryptAes(Stream inputStream, string password)
        {
            using (var aesAlg = Aes.Create())
            {
                var byteLength = aesAlg.BlockSize / 8; // IV length depends on aes.BlockSize -> must be equal to the BlockSize; so allow only enough salt for at least one block.
                aesAlg.Mode = CipherMode.CBC;
                aesAlg.Padding = PaddingMode.PKCS7;
                aesAlg.Key = CreateDerivedKey(password, byteLength);
                aesAlg.IV = CreateIv(byteLength);

                var decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);
                // Decryption happens lazily as the caller reads the returned stream, which wraps
                // inputStream.
                return new CryptoStream(inputStream, decryptor, CryptoStreamMode.Read);
            }
        }

        public byte[] EncryptAes(string data, string password)
        {
            // Encoded as UTF-8, so decrypting and decoding as UTF-8 gives back the string.
            byte[] bytesToBeEncrypted = Encoding.UTF8.GetBytes(data);
            return EncryptAes(bytesToBeEncrypted, password);
        }

        public byte[] EncryptAes(byte[] data, string password)
        {
            using (var aes = Aes.Create())
            {
                var byteLength = aes.BlockSize / 8; // IV length depends on aes.BlockSize -> must be equal to the BlockSize; so allow only enough salt for at least one block.
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = CreateDerivedKey(password, byteLength);
                aes.IV = CreateIv(byteLength);

                var encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

                return PerformCryptography(encryptor, data);
            }
        }

        public async Task EncryptAes(Stream inputStream, Stream outputStream, string password)
        {

            using (var aesAlg = Aes.Create())
            {
                var byteLength = aesAlg.BlockSize / 8; // IV length depends on aes.BlockSize -> must be equal to the BlockSize; so allow only enough salt for at least one block.
                aesAlg.Mode = CipherMode.CBC;
                aesAlg.Padding = PaddingMode.PKCS7;
                aesAlg.Key = CreateDerivedKey(password, byteLength);
                aesAlg.IV = CreateIv(byteLength);

                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                // Read mode here too: the plaintext in inputStream is encrypted as it is read, so
                // outputStream receives ciphertext.
                using (CryptoStream csEncrypt = new CryptoStream(inputStream, encryptor, CryptoStreamMode.Read))
                {
                    await csEncrypt.CopyToAsync(outputStream);
                }

            }
        }

        public Stream EncryptAes(Stream inputStream, string password)
        {
            using (var aesAlg = Aes.Create())
            {
                var byteLength = aesAlg.BlockSize / 8; // IV length depends on aes.BlockSize -> must be equal to the BlockSize; so allow only enough salt for at least one block.
                aesAlg.Mode = CipherMode.CBC;
                aesAlg.Padding = PaddingMode.PKCS7;
                aesAlg.Key = CreateDerivedKey(password, byteLength);
                aesAlg.IV = CreateIv(byteLength);

                var encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);
                // Write mode: bytes written to the returned stream are encrypted into inputStream,
                // which acts as the destination. The final padded block appears only after
                // FlushFinalBlock or disposal.
                return new CryptoStream(inputStream, encryptor, CryptoStreamMode.Write);
            }
        }

        public byte[] CreateIv(int blockLength)
        {
            var salt = CreateSalt();

            byte[] initializationVector = new byte[blockLength];
            // Repeats the salt bytes in a cycle to fill the block: salt bytes a, b, c with
            // blockLength 5 give a, b, c, a, b. A longer salt is cut to its first blockLength
            // bytes.
            for (int i = 0; i < initializationVector.Length; i++)
            {
                initializationVector[i] = salt[i % salt.Length];
            }

            return initializationVector;
        }

        public byte[] CreateDerivedKey(string password, int blockLength)
        {
            // PBKDF2 with 32 iterations. The same password always yields the same key, which
            // decryption depends on.
            return new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(password), CreateSalt(), 32).GetBytes(blockLength);
        }

        public byte[] CreateSalt()
        {
            return Encoding.UTF8.GetBytes(_salt);
        }

        #endregion AES

        #region RSA

        public byte[] GetRSASignature(byte[] input, string key)
        {   
            using (TextReader textReader = new StringReader(key))
            {
                // The key must be a PEM private key that PemReader returns as a key pair; any
                // other object makes this cast throw.
                var privateKeyObject =
                    ((BouncyCastle.Crypto.AsymmetricCipherKeyPair)new BouncyCastle.OpenSsl.PemReader(textReader).ReadObject()).Private;

                // RSA over a SHA-512 digest. VerifyRSAsignature uses the same algorithm name, so
                // the two must change together.
                var signer = BouncyCastle.Security.SignerUtilities.GetSigner("SHA512withRSA");
             
                signer.Init(true, privateKeyObject);
                signer.BlockUpdate(input, 0, input.Length);

                return signer.GenerateSignature();
            }
        }

        public bool VerifyRSAsignature(byte[] input, string key, byte[] signature)
        {
            using (TextReader textReader = new StringReader(key))
            {
                // Here the PEM must yield a single key parameter, such as a public key, rather
                // than a key pair.
                var pemObject =
                    (BouncyCastle.Crypto.AsymmetricKeyParameter)new BouncyCastle.OpenSsl.PemReader(textReader).ReadObject();

                var signer = BouncyCastle.Security.SignerUtilities.GetSigner("SHA512withRSA");
                signer.Init(false, pemObject);
                signer.BlockUpdate(input, 0, input.Length);

                return signer.VerifySignature(signature);
            }
        }

        public bool VerifySignedDbFile(byte[] input, string key)
        {
            // Input is laid out as content followed by a signature as long as the modulus. With a
            // 2048-bit key and 1000 input bytes, bytes 0 to 743 are checked against the last 256.
            // Input shorter than the signature gives a negative array size, which throws.
            var signatureLength = GetRSASignatureLength(key);
            var signatureBytes = new byte[signatureLength];
            var finalSql = new byte[input.Length - signatureLength];
            Array.Copy(input, input.Length - signatureLength, signatureBytes, 0, signatureLength);
            Array.Copy(input, 0, finalSql, 0, input.Length - signatureLength);

            return this.VerifyRSAsignature(finalSql, key, signatureBytes);
        }

        public int GetRSASignatureLength(string key)
        {
            // Signature length: https://stackoverflow.com/questions/3573829/get-the-size-of-a-rsa-signature

            using (var textReader = new StringReader(key))
            {
                var reader = new BouncyCastle.OpenSsl.PemReader(textReader);
                // The PEM must yield RSA key parameters directly, as a public key PEM does.
                var rsaParameters = (BouncyCastle.Crypto.Parameters.RsaKeyParameters)reader.ReadObject();

                // An RSA signature is as long as the modulus, so a 2048-bit modulus gives 2048 / 8
                // = 256 bytes.
                return (rsaParameters.Modulus.BitLength / 8);
            }
        }

        public byte[] StripSignature(byte[] input, string key)
        {
            var signatureLength = GetRSASignatureLength(key);

            // Makes the same split as VerifySignedDbFile but returns only the content and does no
            // verification.
            var resp = new byte[input.Length - signatureLength];

            Array.Copy(input, 0, resp, 0, input.Length - signatureLength);

            return resp;
        }
        #endregion RSA
    }
}
