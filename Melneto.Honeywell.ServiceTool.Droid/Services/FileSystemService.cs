/*
 * Maps app folder kinds to absolute paths and does file work for the shared logic layer. It
 * handles plain file paths, Android content URIs, and document trees picked through the storage
 * access framework. Password overloads send bytes or streams through the injected encryption
 * provider, encrypting on write and decrypting on read; the plain overloads touch the file
 * directly. Every path-based write first calls CreateDirectoriesInPath, so callers can target
 * folders that do not exist yet. URI and tree methods parse the string on each call and resolve it
 * through the application context's content resolver.
 */
using Android.App;
using Android.Net;
using Android.OS;
using AndroidX.DocumentFile.Provider;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Providers;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Uri = Android.Net.Uri;

namespace Droid.Services
{
    //example https://github.com/xamarin/monodroid-samples/tree/main/Android7.0-Support/ExternalStorage
    public class FileSystemService : IFileSystemService
    {
        /// <summary>
        /// Used only by the password overloads; plain reads and writes never touch it.
        /// </summary>
        private readonly IEncryptionDecryptionProvider _encryptionDecryptionProvider;

        public FileSystemService(IEncryptionDecryptionProvider encryptionDecryptionProvider)
        {
            _encryptionDecryptionProvider = encryptionDecryptionProvider;
        }

        /// <summary>
        /// The UserProfile-based kinds resolve inside the app's own profile folder. The two
        /// external kinds are gated on the Android version in opposite directions, so each one
        /// works on only one side of Android 10 (Q) and throws ArgumentException on the other.
        /// Unknown enum values also throw.
        /// </summary>
        public string GetSystemFolderPath(SystemFolderType systemFolderType)
        {
            switch (systemFolderType)
            {
                case SystemFolderType.UserProfileFolder:
                    return System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);
                case SystemFolderType.ProductDatabaseFilesFolder:
                    return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), "ProductDatabaseFiles");
                case SystemFolderType.UserDatabaseFilesFolder:
                    return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), "UserDatabaseFiles");
                case SystemFolderType.ExternalPublicDownloads:
                    // Up to Android 10 this returns the root of shared external storage, not a
                    // Downloads subfolder; on later versions the call throws.
                    if (Build.VERSION.SdkInt <= BuildVersionCodes.Q)
                    {
                        return Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
                    }
                    throw new System.ArgumentException();
                case SystemFolderType.TempSessionFilesFolder:
                    return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), "AppSessionTemp");
                case SystemFolderType.ExternalPrivateFolder:
                    if(Build.VERSION.SdkInt <= BuildVersionCodes.Q)
                    {
                        throw new System.ArgumentException();
                    }
                    return Application.Context.GetExternalFilesDir(null).AbsolutePath; // /storage/emulated/0/Android/data/com.company.appname/files
                default:
                    throw new System.ArgumentException();
            }
        }

        /// <summary>
        /// If relativePath is rooted, Path.Combine returns relativePath unchanged and the folder is
        /// dropped. Example: (TempSessionFilesFolder, "a/b.bin") gives
        /// &lt;profile&gt;/AppSessionTemp/a/b.bin.
        /// </summary>
        public string GetPath(SystemFolderType systemFolderType, string relativePath)
        {
            return Path.Combine(GetSystemFolderPath(systemFolderType), relativePath);
        }

        public Stream OpenReadStream(string path)
        {
            return System.IO.File.OpenRead(path);
        }

        /// <summary>
        /// Returns the provider's decrypting wrapper around the opened file; the caller disposes
        /// the returned stream.
        /// </summary>
        public Stream OpenReadStream(string path, string password)
        {
            return _encryptionDecryptionProvider.DecryptAes(System.IO.File.OpenRead(path), password);
        }

        public Stream OpenReadStreamFromUri(string uriString)
        {
            Uri uri = Uri.Parse(uriString);
            return Application.Context.ContentResolver.OpenInputStream(uri);
        }

        public Stream OpenWriteStream(string path)
        {
            CreateDirectoriesInPath(path);
            return System.IO.File.Create(path);
        }

        /// <summary>
        /// Creates or truncates the file, then returns the provider's encrypting wrapper; data is
        /// written through that wrapper, and the caller disposes it.
        /// </summary>
        public Stream OpenWriteStream(string path, string password)
        {
            CreateDirectoriesInPath(path);
            return _encryptionDecryptionProvider.EncryptAes(System.IO.File.Create(path), password);
        }

        public Stream OpenWriteStreamFromUri(string uriString)
        {
            Uri uri = Uri.Parse(uriString);
            return Application.Context.ContentResolver.OpenOutputStream(uri);
        }

        /// <summary>
        /// File.Copy runs on a thread-pool thread; without an overwrite flag it throws IOException
        /// when the destination already exists.
        /// </summary>
        public async Task CopyFile(string sourcePath, string destinationPath)
        {
            await Task.Run(() =>
            {
                CreateDirectoriesInPath(destinationPath);
                System.IO.File.Copy(sourcePath, destinationPath);
            });
        }

        /// <summary>
        /// Copies the raw file bytes, without decryption, into the URI's output stream; the output
        /// stream is disposed before the input stream.
        /// </summary>
        public async Task CopyFileToUri(string sourcePath, string destinationUri)
        {
            using (var inputStream = OpenReadStream(sourcePath))
            {
                using (var outputStream = OpenWriteStreamFromUri(destinationUri))
                {
                    await inputStream.CopyToAsync(outputStream);
                }
            }
        }

        /// <summary>
        /// Sizes the buffer from the file length and issues a single ReadAsync call into it.
        /// </summary>
        public async Task<byte[]> ReadAllBytes(string path)
        {
            using (FileStream inputStream = System.IO.File.OpenRead(path))
            {
                byte[] data = new byte[inputStream.Length];
                await inputStream.ReadAsync(data, 0, data.Length);
                return data;
            }
        }

        /// <summary>
        /// Copies from the stream's current position to its end; the stream is not disposed here.
        /// </summary>
        public async Task<byte[]> ReadAllBytes(Stream inputStream)
        {
            using (MemoryStream memStream = new MemoryStream())
            {
                await inputStream.CopyToAsync(memStream);
                return memStream.ToArray();
            }
        }

        public async Task<byte[]> ReadAllBytes(string path, string password)
        {
            byte[] data = await ReadAllBytes(path);
            return _encryptionDecryptionProvider.DecryptAes(data, password);
        }

        public async Task<string> ReadAllText(string path)
        {
            using (StreamReader inputReader = System.IO.File.OpenText(path))
            {
                return await inputReader.ReadToEndAsync();
            }
        }

        /// <summary>
        /// Decrypts the whole file in memory, then decodes the bytes with StreamReader's default
        /// UTF-8 encoding, which also honours a byte-order mark.
        /// </summary>
        public async Task<string> ReadAllText(string path, string password)
        {
            byte[] data = await ReadAllBytes(path);
            byte[] decryptedBytes = _encryptionDecryptionProvider.DecryptAes(data, password);
            using (MemoryStream memStream = new MemoryStream(decryptedBytes))
            {
                using (StreamReader reader = new StreamReader(memStream))
                {
                    return await reader.ReadToEndAsync();
                }
            }
        }

        /// <summary>
        /// File.Create truncates an existing file, so the file ends up holding exactly data.
        /// </summary>
        public async Task WriteAllBytes(string path, byte[] data)
        {
            CreateDirectoriesInPath(path);
            using (FileStream stream = System.IO.File.Create(path))
            {
                await stream.WriteAsync(data, 0, data.Length);
            }
        }

        /// <summary>
        /// When directory creation, file creation or the copy throws and disposeInputStream is
        /// true, the input stream is disposed before the exception is rethrown. The file stream is
        /// closed by its using block.
        /// </summary>
        public async Task WriteAllBytes(string path, Stream inputStream, bool disposeInputStream = false)
        {
            try
            {
                CreateDirectoriesInPath(path);
                using (FileStream fileStream = System.IO.File.Create(path))
                {
                    await inputStream.CopyToAsync(fileStream);
                }
            }
            catch
            {
                if (disposeInputStream)
                {
                    inputStream.Dispose();
                }
                throw;
            }
        }

        public async Task WriteAllBytes(string path, string password, byte[] data)
        {
            byte[] encryptedBytes = _encryptionDecryptionProvider.EncryptAes(data, password);
            await WriteAllBytes(path, encryptedBytes);
        }

        /// <summary>
        /// Buffers the whole input stream in memory, then hands the array to the encrypting byte
        /// overload, which writes the ciphertext to path.
        /// </summary>
        public async Task WriteAllBytes(string path, string password, Stream inputDataStream, bool disposeInputStream = false)
        {
            using (MemoryStream memStream = new MemoryStream())
            {
                await inputDataStream.CopyToAsync(memStream);
                byte[] data = memStream.ToArray();
                await WriteAllBytes(path, password, data);
            }
        }

        /// <summary>
        /// A missing file is ignored instead of raising an error.
        /// </summary>
        public void DeleteFile(string path)
        {
            if (System.IO.File.Exists(path))
            {
                System.IO.File.Delete(path);
            }
        }

        /// <summary>
        /// Looks up fileName among the direct children of the picked document tree; a missing file
        /// is ignored.
        /// </summary>
        public void DeleteFile(string treeUriString, string fileName)
        {
            var uri = Uri.Parse(treeUriString);
            var file = DocumentFile.FromTreeUri(Application.Context, uri).FindFile(fileName);
            if(file != null)
            {
                file.Delete();
            }
        }

        /// <summary>
        /// Deletes recursively, including all contents; a missing folder is ignored.
        /// </summary>
        public void DeleteFolder(string path)
        {
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
        }

        /// <summary>
        /// Directory.Move throws IOException if the destination already exists.
        /// </summary>
        public void MoveDirectory(string sourceDirName, string destinationDirName)
        {
            Directory.Move(sourceDirName, destinationDirName);
        }

        /// <summary>
        /// Without an overwrite flag, File.Move throws IOException if the destination already
        /// exists.
        /// </summary>
        public void MoveFile(string sourceFileName, string destinationFileName)
        {
            System.IO.File.Move(sourceFileName, destinationFileName);
        }

        public bool IsFileExists(string path)
        {
            return System.IO.File.Exists(path);
        }

        public bool IsFileExists(string treeUriString, string fileName)
        {
            var uri = Uri.Parse(treeUriString);
            return DocumentFile.FromTreeUri(Application.Context, uri).FindFile(fileName) != null;
        }

        public bool IsFolderExists(string path)
        {
            return Directory.Exists(path);
        }

        /// <summary>
        /// Returns the full paths of immediate subfolders only, without recursing.
        /// </summary>
        public IList<string> GetDirectories(string folderPath)
        {
            return Directory.GetDirectories(folderPath).ToList();
        }

        /// <summary>
        /// Returns the full paths of files directly inside folderPath, without subfolders.
        /// </summary>
        public IList<string> GetFiles(string folderPath)
        {
            return Directory.GetFiles(folderPath).ToList();
        }

        public DateTime GetFileModifiedTimeUtc(string path)
        {
            return System.IO.File.GetLastWriteTimeUtc(path);
        }

        /// <summary>
        /// Returns 0 for a missing file, so callers cannot tell a missing file from an empty one.
        /// </summary>
        public long GetFileSize(string path)
        {
            if (!IsFileExists(path))
                return 0;

            FileInfo info = new FileInfo(path);
            return info.Length;
        }

        /// <summary>
        /// Returns the size the document provider reports for a single-document URI.
        /// </summary>
        public long GetUriSize(string uriString)
        {
            var uri = Uri.Parse(uriString);
            var file = DocumentFile.FromSingleUri(Application.Context, uri);
            return file.Length();
        }

        /// <summary>
        /// Splits on the platform separator, '/' on Android, and keeps the last segment:
        /// "a/b/c.txt" gives "c.txt". Null, empty, or a path ending in '/' gives an empty string.
        /// </summary>
        public string GetFileName(string path)
        {
            if (string.IsNullOrEmpty(path) || path.EndsWith(Path.DirectorySeparatorChar.ToString()))
                return "";
            return path.Split(Path.DirectorySeparatorChar).Last();
        }

        public string GetFileNameFromUri(string uriString)
        {
            if (string.IsNullOrEmpty(uriString) || uriString.EndsWith(Path.DirectorySeparatorChar.ToString()))
                return "";
            var decoded = System.Net.WebUtility.UrlDecode(uriString);
            var splitted = decoded.Split(':', '\\', '/');
            return splitted.ElementAt(splitted.Count() - 1);
        }

        /// <summary>
        /// A path ending in the separator splits with an empty last element, so the element before
        /// it is the folder name: "a/b/" splits to ["a","b",""] and gives "b". Other paths fall
        /// back to GetFileName.
        /// </summary>
        public string GetLastPathSegment(string path)
        {
            if (!string.IsNullOrEmpty(path) && path.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                string[] segments = path.Split(Path.DirectorySeparatorChar);
                return segments.Length == 1 ? segments.First() : segments.ElementAt(segments.Count() - 2);

            }
            return GetFileName(path);
        }

        /// <summary>
        /// Creates every missing parent folder of path, because File.Create throws when the folder
        /// does not exist. A bare file name or a root has no directory part and is skipped.
        /// </summary>
        private void CreateDirectoriesInPath(string path)
        {
            var directoryPath = Path.GetDirectoryName(path);
            if (!string.IsNullOrWhiteSpace(directoryPath) && !Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }
        }

        /// <summary>
        /// Creates a new document with the given MIME type and display name under the picked tree
        /// and returns its content URI string, which can then be passed to OpenWriteStreamFromUri.
        /// </summary>
        public string CreateFile(string treeUriString, string fileName, string mineType)
        {
            var uri = Uri.Parse(treeUriString);
            var tree = DocumentFile.FromTreeUri(Application.Context, uri);
            return tree.CreateFile(mineType, fileName).Uri.ToString();
        }

        /// <summary>
        /// Returns null when no child of the tree has that display name.
        /// </summary>
        public string GetFileUri(string treeUriString, string fileName)
        {
            var uri = Uri.Parse(treeUriString);
            var file = DocumentFile.FromTreeUri(Application.Context, uri).FindFile(fileName);
            if (file == null)
                return null;
            return file.Uri.ToString();
        }
    }
}
