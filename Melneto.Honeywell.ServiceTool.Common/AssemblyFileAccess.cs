using System.IO;
using System.Reflection;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.Common
{

    /// <summary>
    /// Assembly file access helper class.
    /// </summary>
    public static class AssemblyFileAccess
    {
        /// <summary>
        /// Read file as string.
        /// </summary>
        /// <param name="assembly">The assembly of the file.</param>
        /// <param name="filePath">The file path relative to the root namespace of the assembly.</param>
        /// <returns>The file text.</returns>
        public static string ReadFileAllText(Assembly assembly, string filePath)
        {
            // The name is passed to GetManifestResourceStream as given. A missing resource yields
            // a null stream, and the reader constructor then throws.
            using var stream = assembly.GetManifestResourceStream(filePath);
            // StreamReader detects a byte order mark and otherwise decodes as UTF-8.
            using var streamReader = new StreamReader(stream);
            return streamReader.ReadToEnd();
        }

        /// <summary>
        /// Read file as bytes.
        /// </summary>
        /// <param name="assembly">The assembly of the file.</param>
        /// <param name="filePath">The file path relative to the root namespace of the assembly.</param>
        /// <returns>The file binary data.</returns>
        public static byte[] ReadFileData(Assembly assembly, string filePath)
        {
            using var stream = assembly.GetManifestResourceStream(filePath);
            using var binaryReader = new BinaryReader(stream);
            // A manifest resource stream has a known length, so the whole resource is read in one
            // call.
            return binaryReader.ReadBytes((int)stream.Length);
        }

        /// <summary>
        /// Read file as bytes asynchronously.
        /// </summary>
        /// <param name="assembly">The assembly of the file.</param>
        /// <param name="filePath">The file path relative to the root namespace of the assembly.</param>
        /// <returns>The file binary data.</returns>
        public static Task<byte[]> ReadFileDataAsync(Assembly assembly, string filePath)
        {
            // The read runs on a thread-pool thread so the caller is not blocked. The stream is
            // opened and disposed inside the lambda.
            return Task.Run(() =>
            {
                using var stream = assembly.GetManifestResourceStream(filePath);
                using var binaryReader = new BinaryReader(stream);
                return binaryReader.ReadBytes((int)stream.Length);
            });
        }
    }
}
