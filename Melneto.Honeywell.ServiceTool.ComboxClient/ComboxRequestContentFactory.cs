/*
 * Wraps file bytes as one multipart form part named datafile, with the given file name and media
 * type, for upload to the Combox.
 */
using System.Net.Http;
using System.Net.Http.Headers;

namespace Melneto.Honeywell.ServiceTool.ComboxClient
{
    internal static class ComboxRequestContentFactory
    {
        public static ByteArrayContent CreateFileContent(byte[] content, string fileName, string contentType)
        {
            // The name and file name are wrapped in literal quotes here. An invalid contentType
            // string makes MediaTypeHeaderValue.Parse throw FormatException.
            return new ByteArrayContent(content)
            {
                Headers =
                {
                    ContentDisposition = new ContentDispositionHeaderValue("form-data") {Name = "\"datafile\"", FileName = "\"" + fileName + "\"",},
                    ContentType = MediaTypeHeaderValue.Parse(contentType)
                }
            };
        }
    }
}
