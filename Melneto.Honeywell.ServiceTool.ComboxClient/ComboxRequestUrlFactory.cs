/*
 * Builds Combox URLs. Command requests put a timestamped JSON message into a json= query
 * parameter, and file transfers resolve a fixed endpoint name against the host URL.
 */
using System;
using Melneto.Honeywell.ServiceTool.ComboxClient.Model;
using Melneto.Honeywell.ServiceTool.ComboxClient.Model.Messages;
using Newtonsoft.Json;

namespace Melneto.Honeywell.ServiceTool.ComboxClient
{
    internal static class ComboxRequestUrlFactory
    {
        public static string CreateCommandUrl(string hostUrl, Command command, string rcpid = null)
        {
            // This overload serializes with default settings, so null members are written unless
            // the message type says otherwise.
            var json = JsonConvert.SerializeObject(new ComboxRequestMessage(DateTime.UtcNow, command, rcpid));

            // Only the JSON brackets are replaced here, [ by %5B and ] by %5D. The rest of the
            // text goes to UriBuilder as serialized.
            json = json.Replace("[", "%5B");
            json = json.Replace("]", "%5D");

            return new UriBuilder(hostUrl) {Query = $"json={json}"}.ToString();
        }

        public static string CreateCommandUrl(string hostUrl, Command command, object data, string rcpid = null)
        {
            // Unlike the first overload, null properties are dropped, so unset members are left
            // out instead of being sent as null.
            var json = JsonConvert.SerializeObject(new ComboxRequestDataMessage(DateTime.UtcNow, command, rcpid, data), Formatting.None, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });

            json = json.Replace("[", "%5B");
            json = json.Replace("]", "%5D");

            return new UriBuilder(hostUrl) {Query = $"json={json}"}.ToString();
        }

        public static string CreatePostUrl(string hostUrl, FileTransferType type)
        {
            var uri = new Uri(hostUrl);

            switch (type)
            {
                case FileTransferType.LicenceFile:
                    uri = new Uri(uri, "license_file");

                    break;
                case FileTransferType.ComboxFw:
                    uri = new Uri(uri, "ST_FW_file");

                    break;
                case FileTransferType.EndDeviceFw:
                    uri = new Uri(uri, "ED_FW_file");

                    break;
                case FileTransferType.LoggingFile:
                    uri = new Uri(uri, "ST_log_file");

                    break;
                case FileTransferType.LoggingFileCSV:
                    uri = new Uri(uri, "ST_log_file_csv");

                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }

            return uri.ToString();
        }
    }
}
