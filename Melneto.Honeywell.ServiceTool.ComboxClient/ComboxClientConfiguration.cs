/*
 * Holds the client's connection settings, a licence blob and a role password kept only as a
 * SHA-256 digest. The attribute adds change notifications to the properties. Setting a licence
 * raises a change flag that stays set until LicenceFileWasSend clears it, so callers set the file,
 * send it, then acknowledge it.
 */
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using PropertyChanged;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;

namespace Melneto.Honeywell.ServiceTool.ComboxClient
{
    [AddINotifyPropertyChangedInterface]
    public class ComboxClientConfiguration : IComboxClientConfiguration
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stays false after SetLicenceFile(null), even though that call still marks the licence as
        /// changed.
        /// </summary>
        public bool IsLicenceFileSet => LicenceFile != null;

        public bool IsRolePasswordSet => RolePasswordHash != null;

        public bool UseDefaultRole { get; set; }

        public string HostUrl { get; set; }

        public Contracts.Objects.ComboxRecipe EndDeviceConnectionCheckRecipe { get; set; }

        internal byte[] LicenceFile { get; set; }

        public byte[] RolePasswordHash { get; set; }

        public int InitialConfigurationValue { get; set; }

        public bool LicenceFileWasChanged { get; private set; }

        public void SetLicenceFile(byte[] licenceFileData)
        {
            // The flag is set even for null data, so clearing the licence also counts as a change
            // to send.
            LicenceFileWasChanged = true;
            LicenceFile = licenceFileData;
        }

        public void SetRolePassword(string rolePassword)
        {
            if (rolePassword == null)
            {
                RolePasswordHash = null;
                return;
            }

            using (var cryptoProvider = SHA256.Create())
            {
                // The text is hashed as UTF-8 bytes, so an empty string still yields a 32-byte
                // digest and counts as a set password.
                RolePasswordHash = cryptoProvider.ComputeHash(Encoding.UTF8.GetBytes(rolePassword));
            }
        }

        public void SetRolePassword(byte[] rolePasswordHash)
        {
            // An empty array is treated like null, so IsRolePasswordSet stays false for it.
            if (rolePasswordHash == null || !rolePasswordHash.Any())
            {
                RolePasswordHash = null;
                return;
            }
            RolePasswordHash = rolePasswordHash;
        }

        /// <summary>
        /// Call this only after the licence has been sent, or the pending change is lost.
        /// </summary>
        public void LicenceFileWasSend() => LicenceFileWasChanged = false;
    }
}
