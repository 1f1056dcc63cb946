/*
 * Checks how initial data are refused: an archive encrypted under a password other than the app's
 * fails to decrypt, and a signed database file verifies only until one byte of it changes.
 */
using System.Text;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Melneto.Honeywell.ServiceTool.Logic.Domain.Providers;
using MvvmCross;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;
using Xunit;

namespace ServiceTool.Tests;

public class InitialDataTests
{
    [Fact]
    public async Task InitialDataEncryptedUnderAnotherPasswordAreRefused()
    {
        using var combox = new ComboxDeviceFixture();
        AppHost.Start(combox.Device.HostUrl);
        var ioc = Mvx.IoCProvider;
        ioc.Resolve<ISecurityService>().UnlockDatabase("app password"); // as the password screen does
        // The archive is written under "another password" while the database was unlocked with
        // "app password", so decrypting must fail and an initial data update stays needed.
        await InitialDataArchive.Write(ioc.Resolve<IFileSystemService>(), "another password");

        await Assert.ThrowsAnyAsync<Exception>(() => ioc.Resolve<IInitializeDataService>().DecryptAndInitializeDatabase(0));
        Assert.True(ioc.Resolve<IInitializeDataService>().IsUpdateInitialDataNeeded());
    }

    [Fact]
    public void ASignedDatabaseFileIsAcceptedAndATamperedOneRefused()
    {
        // a key pair of this test only: the app's own public key and signed archive are not in the repository
        var generator = new RsaKeyPairGenerator();
        generator.Init(new KeyGenerationParameters(new SecureRandom(), 1024));
        var keys = generator.GenerateKeyPair();
        var provider = new EncryptionDecryptionProviderBouncy();
        var archive = Encoding.UTF8.GetBytes("zipped initial data");
        // The signed file is the archive followed by its signature, and StripSignature must return
        // the archive alone.
        var signed = archive.Concat(provider.GetRSASignature(archive, Pem(keys))).ToArray();
        var publicKey = Pem(keys.Public);

        Assert.True(provider.VerifySignedDbFile(signed, publicKey));
        Assert.Equal(archive, provider.StripSignature(signed, publicKey));
        // Flipping the lowest bit of the first byte is enough to make verification fail.
        signed[0] ^= 1;
        Assert.False(provider.VerifySignedDbFile(signed, publicKey));
    }

    private static string Pem(object key)
    {
        // PemWriter writes the key pair or the public key as PEM text: the signature is made with
        // the pair and checked with the public key.
        using var writer = new StringWriter();
        new PemWriter(writer).WriteObject(key);
        return writer.ToString();
    }
}
