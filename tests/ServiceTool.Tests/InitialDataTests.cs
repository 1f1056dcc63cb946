using System.Text;
using Melneto.Honeywell.ServiceTool.Logic.Domain.Providers;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;
using Xunit;

namespace ServiceTool.Tests;

public class InitialDataTests
{
    [Fact]
    public void ASignedDatabaseFileIsAcceptedAndATamperedOneRefused()
    {
        // a key pair of this test only: the app's own public key and signed archive are not in the repository
        var generator = new RsaKeyPairGenerator();
        generator.Init(new KeyGenerationParameters(new SecureRandom(), 1024));
        var keys = generator.GenerateKeyPair();
        var provider = new EncryptionDecryptionProviderBouncy();
        var archive = Encoding.UTF8.GetBytes("zipped initial data");
        var signed = archive.Concat(provider.GetRSASignature(archive, Pem(keys))).ToArray();
        var publicKey = Pem(keys.Public);

        Assert.True(provider.VerifySignedDbFile(signed, publicKey));
        Assert.Equal(archive, provider.StripSignature(signed, publicKey));
        signed[0] ^= 1;
        Assert.False(provider.VerifySignedDbFile(signed, publicKey));
    }

    private static string Pem(object key)
    {
        using var writer = new StringWriter();
        new PemWriter(writer).WriteObject(key);
        return writer.ToString();
    }
}
