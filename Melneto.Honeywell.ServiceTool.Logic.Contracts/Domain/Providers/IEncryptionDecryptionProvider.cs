/*
 * Declares AES encryption and decryption in three shapes, each keyed by a password: byte arrays,
 * an asynchronous copy from one stream to another, and a returned stream. It also declares
 * creating and verifying RSA signatures with a key string, checking signed database files, reading
 * signature length and removing signatures.
 */
using System.IO;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Providers
{
    public interface IEncryptionDecryptionProvider
    {
        byte[] DecryptAes(byte[] data, string password);

        Task DecryptAes(Stream inputStream, Stream outputStream, string password);

        Stream DecryptAes(Stream inputStream, string password);

        byte[] EncryptAes(string data, string password);

        byte[] EncryptAes(byte[] data, string password);

        Task EncryptAes(Stream inputStream, Stream outputStream, string password);

        Stream EncryptAes(Stream inputStream, string password);

        byte[] GetRSASignature(byte[] input, string key);

        bool VerifyRSAsignature(byte[] input, string key, byte[] signature);

        bool VerifySignedDbFile(byte[] input, string key);

        int GetRSASignatureLength(string key);

        byte[] StripSignature(byte[] input, string key);
    }
}
