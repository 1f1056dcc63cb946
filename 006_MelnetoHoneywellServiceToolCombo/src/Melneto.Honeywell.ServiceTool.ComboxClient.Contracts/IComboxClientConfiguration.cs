using System.Security.Cryptography;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using System.ComponentModel;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Contracts
{
    public interface IComboxClientConfiguration : INotifyPropertyChanged
    {
        bool IsLicenceFileSet { get; }
        bool LicenceFileWasChanged { get; }

        bool IsRolePasswordSet { get; }
        byte[] RolePasswordHash { get; }

        int InitialConfigurationValue { get; set; }

        bool UseDefaultRole { get; set; }

        void SetLicenceFile(byte[] licenceFileData);

        void LicenceFileWasSend();

        void SetRolePassword(string rolePassword);

        void SetRolePassword(byte[] rolePasswordHash);

        ComboxRecipe EndDeviceConnectionCheckRecipe { get; set; }
    }
}
