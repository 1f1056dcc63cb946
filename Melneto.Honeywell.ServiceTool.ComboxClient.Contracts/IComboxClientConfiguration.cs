/*
 * Settings contract that raises PropertyChanged and holds the licence file state, the role
 * password hash, the combox host address and the recipe used to check the end device connection.
 */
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

        /// <summary>
        /// Address of the Combox, absolute with a trailing slash, e.g. http://127.0.0.1:8080/
        /// </summary>
        string HostUrl { get; set; }

        void SetLicenceFile(byte[] licenceFileData);

        void LicenceFileWasSend();

        /// <summary>
        /// The password can be passed as text here, or through the byte[] overload below as a hash,
        /// which is the form RolePasswordHash exposes.
        /// </summary>
        void SetRolePassword(string rolePassword);

        void SetRolePassword(byte[] rolePasswordHash);

        ComboxRecipe EndDeviceConnectionCheckRecipe { get; set; }
    }
}
