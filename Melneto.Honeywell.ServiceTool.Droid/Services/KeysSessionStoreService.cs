/*
 * Keeps the current and backup database passwords for the running session in SecureString fields,
 * converting to and from plain strings on each property access. A null value passes through
 * unchanged in both directions, so assigning null clears a password.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Droid.Services
{
    public class KeysSessionStoreService : IKeysSessionStoreService
    {
        private SecureString _currentDbPassword;
        private SecureString _backupDbPassword;

        public string CurrentDbPassword
        {
            get => SecureStringToString(_currentDbPassword);
            set => _currentDbPassword = CreateSecureString(value);
        }

        public string BackupDbPassword
        {
            get => SecureStringToString(_backupDbPassword);
            set => _backupDbPassword = CreateSecureString(value);
        }

        /// <summary>
        /// Copies the secret into an unmanaged buffer and builds a managed string from it; the
        /// finally block zeroes and frees that buffer even if the copy throws.
        /// </summary>
        private string SecureStringToString(SecureString secureStr)
        {
            if (secureStr == null)
                return null;

            IntPtr valuePtr = IntPtr.Zero;
            try
            {
                valuePtr = Marshal.SecureStringToGlobalAllocUnicode(secureStr);
                return Marshal.PtrToStringUni(valuePtr);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(valuePtr);
            }
        }

        /// <summary>
        /// Builds a fresh instance on every assignment by appending each character; the previous
        /// instance is simply replaced.
        /// </summary>
        private SecureString CreateSecureString(string plainStr)
        {
            if (plainStr == null)
                return null;

            SecureString secureStr = new SecureString();
            secureStr.Clear();
            foreach (char ch in plainStr.ToCharArray())
            {
                secureStr.AppendChar(ch);
            }
            return secureStr;
        }
    }
}
