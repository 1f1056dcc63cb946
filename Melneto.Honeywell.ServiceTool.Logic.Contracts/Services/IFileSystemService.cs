/*
 * Declares the platform file layer: mapping system folder kinds to paths, opening read or write
 * streams by path, by path with a password, or by URI string, copying, whole-file reads and
 * writes, deleting, moving, existence checks, listings, sizes and name helpers.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Services
{
    public interface IFileSystemService
    {
        /// <summary>
        /// SystemFolderType has many alias names but only six distinct values, so for example Temp,
        /// Cache and TempDownload all reach this method as ApplicationTemporarilyData.
        /// </summary>
        string GetSystemFolderPath(SystemFolderType systemFolderType);

        string GetPath(SystemFolderType systemFolderType, string relativePath);

        Stream OpenReadStream(string path);

        /// <summary>
        /// Password overloads exist for opening, reading and writing; in the three-argument
        /// WriteAllBytes the password comes before the data or stream.
        /// </summary>
        Stream OpenReadStream(string path, string password);

        Stream OpenReadStreamFromUri(string uriString);

        Stream OpenWriteStream(string path);

        Stream OpenWriteStream(string path, string password);

        Stream OpenWriteStreamFromUri(string uriString);

        Task CopyFile(string sourcePath, string destinationPath);

        Task CopyFileToUri(string sourcePath, string destinationUri);

        Task<byte[]> ReadAllBytes(string path);

        /// <summary>
        /// Reads from a stream the caller already holds instead of from a path.
        /// </summary>
        Task<byte[]> ReadAllBytes(Stream inputStream);

        Task<byte[]> ReadAllBytes(string path, string password);

        Task<string> ReadAllText(string path);

        Task<string> ReadAllText(string path, string password);

        Task WriteAllBytes(string path, byte[] data);

        /// <summary>
        /// When disposeInputStream is omitted it is false.
        /// </summary>
        Task WriteAllBytes(string path, Stream inputDataStream, bool disposeInputStream = false);

        Task WriteAllBytes(string path, string password, byte[] data);

        Task WriteAllBytes(string path, string password, Stream inputDataStream, bool disposeInputStream = false);

        void DeleteFile(string path);

        /// <summary>
        /// These overloads locate a file by a tree URI string and a file name instead of one path;
        /// IsFileExists, CreateFile and GetFileUri take the same pair.
        /// </summary>
        void DeleteFile(string treeUriString, string fileName);

        void DeleteFolder(string path);

        void MoveDirectory(string sourceDirName, string destinationDirName);

        void MoveFile(string sourceFileName, string destinationFileName);

        bool IsFileExists(string path);

        bool IsFileExists(string treeUriString, string fileName);

        bool IsFolderExists(string path);

        IList<string> GetDirectories(string folderPath);

        IList<string> GetFiles(string folderPath);

        System.DateTime GetFileModifiedTimeUtc(string path);

        long GetFileSize(string path);

        long GetUriSize(string uriString);

        string GetFileName(string path);

        string GetFileNameFromUri(string uriString);

        string GetLastPathSegment(string path);

        string CreateFile(string treeUriString, string fileName, string mineType);

        string GetFileUri(string treeUriString, string fileName);
    }
}
