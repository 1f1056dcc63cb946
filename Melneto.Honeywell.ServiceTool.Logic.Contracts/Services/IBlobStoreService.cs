/*
 * Declares an asynchronous blob store addressed by a storage mode plus a path, covering existence
 * checks, byte and text reads, writes from an array or a stream, clearing a mode, modified times,
 * and backup and restore of a whole mode.
 */
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Services
{
    public interface IBlobStoreService
    {
        /// <summary>
        /// Since the many BlobStorageMode names share values, any mode passed here is one of only
        /// three: ProductFiles, UserFiles or Temp.
        /// </summary>
        bool FileExists(BlobStorageMode blobStorageMode, string path);

        Task<byte[]> ReadAllBytes(BlobStorageMode blobStorageMode, string path);

        Task<string> ReadAllText(BlobStorageMode blobStorageMode, string path);

        Task WriteAllBytes(BlobStorageMode blobStorageMode, string path, byte[] data);

        Task WriteAllBytes(BlobStorageMode blobStorageMode, string path, System.IO.Stream inputDataStream, bool disposeInputStream = false);

        Task ClearAll(BlobStorageMode blobStorageMode);

        System.DateTime GetFileModifiedTimeUtc(BlobStorageMode blobStorageMode, string path);

        Task BackupStorage(BlobStorageMode blobStorageMode);

        Task RestoreFromBackup(BlobStorageMode blobStorageMode);
    }
}
