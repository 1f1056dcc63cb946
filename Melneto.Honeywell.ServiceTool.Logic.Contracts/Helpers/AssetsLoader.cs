/*
 * Reads an embedded resource into a byte array. Subclasses supply the assembly and a format string
 * whose placeholder receives the file name: "Assets.{0}" with "a.png" gives "Assets.a.png". A name
 * that matches no resource leaves the stream null, and the copy throws.
 */
using System.IO;
using System.Reflection;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Helpers
{
    public abstract class AssetsLoader
    {
        protected abstract string filePath { get; }
        protected abstract Assembly fileAssembly { get; }

        public byte[] GetFileData(string filename)
        {
            using (var stream = fileAssembly.GetManifestResourceStream(string.Format(filePath, filename)))
            {
                using (var memoryStream = new MemoryStream())
                {
                    stream.CopyTo(memoryStream);
                    return memoryStream.ToArray();
                }
            }
        }
    }
}
