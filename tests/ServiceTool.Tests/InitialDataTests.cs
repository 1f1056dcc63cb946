using System.Text;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Melneto.Honeywell.ServiceTool.Logic.Domain.Providers;
using MvvmCross;
using MvvmCross.IoC;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;
using Xunit;

namespace ServiceTool.Tests;

public class InitialDataTests
{
    [Fact]
    public async Task TheInitialDataFillTheDatabaseUnderTheComboxDatabasePassword()
    {
        using var combox = new ComboxDeviceFixture();
        var ioc = await StartWithInitialData(combox.Device.HostUrl, ComboxDeviceFixture.DatabasePassword);
        var initializeData = ioc.Resolve<IInitializeDataService>();

        await initializeData.DecryptAndInitializeDatabase(0);

        var storage = ioc.Resolve<IServiceToolDomainStorage>();
        Assert.Equal("Test brand", Assert.Single(storage.Boilers.GetBrandsWithTypes()).Name);
        Assert.Equal(new[] { "Test boiler", "Test boiler 2" }, storage.Boilers.GetTypes(1).Select(t => t.Name));
        Assert.False(storage.DatabaseConfigurationProperties.GetDatabaseConfigurationProperties(0).HasReducedInformations);
        Assert.False(initializeData.IsUpdateInitialDataNeeded());
    }

    [Fact]
    public async Task InitialDataEncryptedUnderAnotherPasswordAreRefused()
    {
        using var combox = new ComboxDeviceFixture();
        var ioc = await StartWithInitialData(combox.Device.HostUrl, "another password");

        await Assert.ThrowsAnyAsync<Exception>(() => ioc.Resolve<IInitializeDataService>().DecryptAndInitializeDatabase(0));
        Assert.True(ioc.Resolve<IInitializeDataService>().IsUpdateInitialDataNeeded());
    }

    /// <summary>The app after its password was set (SetPasswordViewModel), the archive extracted, the Combox at hand.</summary>
    private static async Task<IMvxIoCProvider> StartWithInitialData(string comboxHostUrl, string archivePassword)
    {
        AppHost.Start(comboxHostUrl);
        var ioc = Mvx.IoCProvider;
        ioc.Resolve<ISecurityService>().UnlockDatabase("app password");
        await InitialDataArchive.Write(ioc.Resolve<IFileSystemService>(), archivePassword);
        return ioc;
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
