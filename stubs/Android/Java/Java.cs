// Stand-in for the Android host: Java.* as .NET for Android binds it (plain classes, only the members the app (Melneto.Honeywell.ServiceTool.Droid) calls).
using System.IO.Compression;

namespace Java.Lang
{
    /// <summary>Root of the bound classes.</summary>
    public class Object : IDisposable
    {
        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public static implicit operator Object(string value) => value == null ? null : new String(value);
    }

    public interface ICharSequence
    {
    }

    public sealed class String : Object, ICharSequence
    {
        private readonly string _value;

        public String(string value)
        {
            _value = value;
        }

        public string ToUpperCase() => _value.ToUpperInvariant();

        public override string ToString() => _value;
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            // GetFullPath also resolves "." and ".." segments here, which Java's getAbsolutePath
            // leaves in place.
            AbsolutePath = System.IO.Path.GetFullPath(path);
        }

        public string AbsolutePath { get; }
    }
}

namespace Java.Util.Zip
{
    public class ZipFile : Java.Lang.Object
    {
        private readonly ZipArchive _archive;

        public ZipFile(string name)
        {
            _archive = System.IO.Compression.ZipFile.OpenRead(name);
        }

        public ZipEntry GetEntry(string name)
        {
            var entry = _archive.GetEntry(name);
            return entry == null ? null : new ZipEntry(entry.LastWriteTime.ToUnixTimeMilliseconds());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _archive.Dispose();
            }
        }
    }

    public class ZipEntry : Java.Lang.Object
    {
        internal ZipEntry(long time)
        {
            Time = time;
        }

        /// <summary>Modification time, milliseconds since 1970 (UTC).</summary>
        public long Time { get; }
    }
}
