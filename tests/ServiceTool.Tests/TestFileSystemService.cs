using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Providers;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;

namespace ServiceTool.Tests;

/// <summary>
/// The app's files in a temporary folder, for tests until 001's FileSystemService is in the build: the app's private
/// folder is the root, every other folder kind a subfolder named after it; files with a password are AES-encrypted.
/// Members no test reaches throw.
/// </summary>
public sealed class TestFileSystemService(IEncryptionDecryptionProvider encryption) : IFileSystemService
{
    public string Root { get; } = Directory.CreateTempSubdirectory("servicetool-app").FullName;

    public string GetSystemFolderPath(SystemFolderType type) => type == SystemFolderType.ApplicationData ? Root : Path.Combine(Root, type.ToString());

    public string GetPath(SystemFolderType type, string relativePath) => Path.Combine(GetSystemFolderPath(type), relativePath);

    public Task<byte[]> ReadAllBytes(string path) => File.ReadAllBytesAsync(path);

    public async Task<byte[]> ReadAllBytes(string path, string password) => encryption.DecryptAes(await ReadAllBytes(path), password);

    public async Task<string> ReadAllText(string path, string password) => System.Text.Encoding.UTF8.GetString(await ReadAllBytes(path, password));

    public Task WriteAllBytes(string path, byte[] data)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        return File.WriteAllBytesAsync(path, data);
    }

    public async Task WriteAllBytes(string path, Stream inputDataStream, bool disposeInputStream = false)
    {
        using var data = new MemoryStream();
        await inputDataStream.CopyToAsync(data);
        await WriteAllBytes(path, data.ToArray());
    }

    public Task WriteAllBytes(string path, string password, byte[] data) => WriteAllBytes(path, encryption.EncryptAes(data, password));

    public async Task WriteAllBytes(string path, string password, Stream inputDataStream, bool disposeInputStream = false)
    {
        using var data = new MemoryStream();
        await inputDataStream.CopyToAsync(data);
        await WriteAllBytes(path, password, data.ToArray());
    }

    public void DeleteFolder(string path)
    {
        if (Directory.Exists(path))
        {
            Directory.Delete(path, true);
        }
    }

    public bool IsFileExists(string path) => File.Exists(path);

    public bool IsFolderExists(string path) => Directory.Exists(path);

    public Stream OpenReadStream(string path) => throw new NotSupportedException();
    public Stream OpenReadStream(string path, string password) => throw new NotSupportedException();
    public Stream OpenReadStreamFromUri(string uriString) => throw new NotSupportedException();
    public Stream OpenWriteStream(string path) => throw new NotSupportedException();
    public Stream OpenWriteStream(string path, string password) => throw new NotSupportedException();
    public Stream OpenWriteStreamFromUri(string uriString) => throw new NotSupportedException();
    public Task CopyFile(string sourcePath, string destinationPath) => throw new NotSupportedException();
    public Task CopyFileToUri(string sourcePath, string destinationUri) => throw new NotSupportedException();
    public Task<byte[]> ReadAllBytes(Stream inputStream) => throw new NotSupportedException();
    public Task<string> ReadAllText(string path) => throw new NotSupportedException();
    public void DeleteFile(string path) => throw new NotSupportedException();
    public void DeleteFile(string treeUriString, string fileName) => throw new NotSupportedException();
    public void MoveDirectory(string sourceDirName, string destinationDirName) => throw new NotSupportedException();
    public void MoveFile(string sourceFileName, string destinationFileName) => throw new NotSupportedException();
    public bool IsFileExists(string treeUriString, string fileName) => throw new NotSupportedException();
    public IList<string> GetDirectories(string folderPath) => throw new NotSupportedException();
    public IList<string> GetFiles(string folderPath) => throw new NotSupportedException();
    public DateTime GetFileModifiedTimeUtc(string path) => throw new NotSupportedException();
    public long GetFileSize(string path) => throw new NotSupportedException();
    public long GetUriSize(string uriString) => throw new NotSupportedException();
    public string GetFileName(string path) => throw new NotSupportedException();
    public string GetFileNameFromUri(string uriString) => throw new NotSupportedException();
    public string GetLastPathSegment(string path) => throw new NotSupportedException();
    public string CreateFile(string treeUriString, string fileName, string mineType) => throw new NotSupportedException();
    public string GetFileUri(string treeUriString, string fileName) => throw new NotSupportedException();
}
