/*
 * In-memory media payloads: a base type with a name, the bytes and a derived thumbnail name, plus
 * image and video subtypes; the video subtype adds its original path and URI.
 */
namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Objects
{
    public abstract class MediaFile
    {
        public string Name { get; set; }
        public string ThumbnailName => $"{Name}_thumbnail";
        public byte[] Data { get; set; }
    }

    public class MediaImageFile : MediaFile { }

    public class MediaVideoFile : MediaFile
    {
        public string OriginalPath { get; set; }
        public string OriginalUriString { get; set; }
    }
}
