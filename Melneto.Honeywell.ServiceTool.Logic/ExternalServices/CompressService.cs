/*
 * Packs and unpacks zip archives between byte arrays, streams, the file system and the blob store.
 * Extraction skips directory entries and writes each file entry through the file or blob service;
 * the blob variant first clears the whole store and also returns the text of the named initializer
 * file. Packing writes into a caller's stream, either one file or a folder tree walked
 * recursively.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.ExternalServices;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;

using System;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using System.Linq;

namespace Melneto.Honeywell.ServiceTool.Logic.ExternalServices
{
    public class CompressService : ICompressService
    {
        private readonly IBlobStoreService _blobStoreService;

        private readonly IFileSystemService _fileService;

        /// <summary>
        /// Holds the initializer text between calls, so when no entry matches, the value stored by
        /// an earlier call is returned, or null on the first call.
        /// </summary>
        private string _jsonInitFileContent;

        public CompressService(IBlobStoreService blobStoreService, IFileSystemService fileService)
        {
            _blobStoreService = blobStoreService;
            _fileService = fileService;
        }

        public async Task ExtractZipFileToLocalStorageUniversal(byte[] zipFileData, string targetFolder)
        {
            using (MemoryStream stream = new MemoryStream(zipFileData))
            {
                using ZipArchive archive = new ZipArchive(stream, ZipArchiveMode.Read);

                // Directory entries have an empty Name and are left out; their folders come from
                // the file entries' paths.
                var entries = archive.Entries.Where(x => !string.IsNullOrWhiteSpace(x.Name)).ToList();
                string folderPath = _fileService.GetPath(SystemFolderType.CacheDirectory, targetFolder);
                string path = string.Empty;

                // The base path ends with a separator so the prefix test below cannot match a
                // sibling folder such as "data2" against "data".
                string baseFullPath = Path.GetFullPath(folderPath);
                if (!Path.EndsInDirectorySeparator(baseFullPath))
                {
                    baseFullPath += Path.DirectorySeparatorChar;
                }

                foreach (ZipArchiveEntry entry in entries)
                {
                    path = Path.Combine(folderPath, entry.FullName);
                    string entryFullPath = Path.GetFullPath(Path.Combine(baseFullPath, entry.FullName));
                    // An entry resolving outside the base, e.g. "../a.txt", throws; files written
                    // for earlier entries stay in place.
                    if (!entryFullPath.StartsWith(baseFullPath, StringComparison.Ordinal))
                    {
                        throw new InvalidDataException($"Archive entry '{entry.FullName}' is outside the target folder.");
                    }
                    await _fileService.WriteAllBytes(path, entry.Open(), true);
                }
            }
        }

        public async Task<string> ExtractZipFileToLocalStorage(byte[] zipFileData, string jsonInitializerFileName)
        {
            // Empties the full blob store before writing, so only this archive's files remain
            // afterwards.
            await _blobStoreService.ClearAll(BlobStorageMode.Full);

            using (MemoryStream stream = new MemoryStream(zipFileData))
            {
                using ZipArchive archive = new ZipArchive(stream, ZipArchiveMode.Read);

                var entries = archive.Entries.Where(x => !string.IsNullOrWhiteSpace(x.Name)).ToList();

                foreach (ZipArchiveEntry entry in entries)
                {
                    await _blobStoreService.WriteAllBytes(BlobStorageMode.Full, entry.FullName, entry.Open(), true);

                    // Matches on the file name only, so "sub/init.json" matches "init.json"; if
                    // several entries match, the last one wins.
                    if (entry.Name == jsonInitializerFileName)
                    {
                        _jsonInitFileContent = await _blobStoreService.ReadAllText(BlobStorageMode.Full, entry.FullName);
                    }
                }
            }

            return _jsonInitFileContent;
        }

        public async Task CreateZipFromFile(Stream inputStream, Stream outputStream, string fileName)
        {
            // Disposing the archive writes the zip directory and, with this constructor, also
            // closes outputStream.
            using (ZipArchive archive = new ZipArchive(outputStream, ZipArchiveMode.Create))
            {
                ZipArchiveEntry zipEntry = archive.CreateEntry(fileName);
                using (Stream fileEntryStream = zipEntry.Open())
                {
                    await inputStream.CopyToAsync(fileEntryStream);
                }
            }
        }

        public async Task CreateZipFromFolder(string sourceFolder, Stream outputStream)
        {
            using (ZipArchive archive = new ZipArchive(outputStream, ZipArchiveMode.Create))
            {
                // Starts with an empty prefix so entries are named relative to sourceFolder.
                await AddFolder(archive, sourceFolder, "");
            }
        }

        /// <summary>
        /// Adds every file in folder under the prefix path, then recurses into each subfolder with
        /// the prefix extended by that subfolder's name, e.g. "a/b/file.txt".
        /// </summary>
        private async Task AddFolder(ZipArchive archive, string folder, string path)
        {
            foreach (var filePath in _fileService.GetFiles(folder))
            {
                ZipArchiveEntry zipEntry = archive.CreateEntry(Path.Combine(path, _fileService.GetFileName(filePath)));
                using (Stream fileReadStream = _fileService.OpenReadStream(filePath))
                {
                    using (Stream fileEntryStream = zipEntry.Open())
                    {
                        await fileReadStream.CopyToAsync(fileEntryStream);
                    }
                }
            }
            foreach (var folderPath in _fileService.GetDirectories(folder))
            {
                await AddFolder(archive, folderPath, Path.Combine(path, _fileService.GetLastPathSegment(folderPath)));
            }
        }
    }
}
