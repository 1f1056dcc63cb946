using System.IO;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.ExternalServices
{
    public interface ICompressService
    {
        /// <summary>
        /// Extracts the zip archive from byte array.
        /// </summary>
        /// <param name="zipFileData">Zip file data.</param>
        /// <param name="targetFolder">Target folder.</param>
        Task ExtractZipFileToLocalStorageUniversal(byte[] zipFileData, string targetFolder);

        /// <summary>
        /// Extracts the zip archive from byte array.
        /// </summary>
        /// <param name="zipFileData">Zip file data.</param>
        /// <param name="jsonInitializerFileName">Name of the json initializer file.</param>
        Task<string> ExtractZipFileToLocalStorage(byte[] zipFileData, string jsonInitializerFileName);

        /// <summary>
        /// Zips one file.
        /// </summary>
        /// <param name="inputStream">Input stream needed for reading a content of the file to archive.</param>
        /// <param name="outputStream">Output file where the archived file will be saved.</param>
        /// <param name="fileName">Name of the file.</param>
        Task CreateZipFromFile(Stream inputStream, Stream outputStream, string fileName);

        /// <summary>
        /// Zips all files in a particular folder.
        /// </summary>
        /// <param name="sourceFolder">Source folder.</param>
        /// <param name="outputStream">Output file where the archived files will be saved.</param>
        Task CreateZipFromFolder(string sourceFolder, Stream outputStream);
    }
}
