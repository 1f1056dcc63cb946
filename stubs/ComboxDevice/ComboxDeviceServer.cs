// Stand-in for the Combox, the Wi-Fi box on the boiler (a device not to be had here): a plain HTTP server on
// 127.0.0.1 that speaks the protocol as the client code of 005 speaks it (commands as GET ?json=..., files as
// multipart POST) and keeps the state a Combox keeps: registered recipes, the end device's values, the selected
// database configuration, the OTA progress of both firmware updates, the data logging and the uploaded files.
// It cannot check the maker's licence file, so it reports it as not valid (ping bit 6 stays clear).
using System.Collections.Concurrent;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;

namespace ComboxDevice
{
    public sealed class ComboxDeviceServer : IDisposable
    {
        private const int LoggingMemoryBytes = 4 * 1024 * 1024;
        private readonly WebApplication _server;
        private readonly object _lock = new object();
        private readonly string _databasePassword;
        private readonly byte[] _roleHash;
        private readonly int _configuration;
        private readonly Ota _comboxOta = new Ota { RebootsWhenFlashed = true };
        private readonly Ota _endDeviceOta = new Ota();
        private readonly Dictionary<string, DateTime> _valueTimes = new Dictionary<string, DateTime>();
        private readonly List<(DateTime Time, string[] Values)> _logRows = new List<(DateTime, string[])>();
        private readonly Timer _logSampler;
        private bool _configurationSelected;
        private int _loggingStatus;
        private JsonObject _loggingParameters;
        private string[] _loggedIds = Array.Empty<string>();
        private int _logReadPointer;

        /// <param name="rolePassword">The installer role's password; null when the Combox requires no role.</param>
        /// <param name="configuration">The database configuration that the role selects.</param>
        public ComboxDeviceServer(int port, string databasePassword, string rolePassword = null, int configuration = 1)
        {
            _databasePassword = databasePassword;
            _roleHash = rolePassword == null ? null : SHA256.HashData(Encoding.UTF8.GetBytes(rolePassword));
            _configuration = configuration;
            HostUrl = $"http://127.0.0.1:{port}/";
            WebApplicationBuilder builder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions());
            builder.WebHost.UseKestrelCore().ConfigureKestrel(options => options.AllowSynchronousIO = true).UseUrls(HostUrl);
            _server = builder.Build();
            _server.Run(context =>
            {
                Answer(context);
                return Task.CompletedTask;
            });
            _server.Start();
            _logSampler = new Timer(_ => SampleLog(), null, 1000, 1000);
        }

        public string HostUrl { get; }

        /// <summary>The firmware version the ping reports (major in bits 16-23, minor in bits 0-7); after a Combox update, the flashed file's.</summary>
        public int FirmwareVersion { get; set; } = 0x10000;

        /// <summary>Registered recipes: id → the registration data.</summary>
        public ConcurrentDictionary<string, JsonNode> Recipes { get; } = new ConcurrentDictionary<string, JsonNode>();

        /// <summary>The end device's values as the Combox sends them (hex), by recipe id.</summary>
        public ConcurrentDictionary<string, string> Values { get; } = new ConcurrentDictionary<string, string>();

        /// <summary>Uploaded files by endpoint name (license_file, ST_FW_file, ED_FW_file).</summary>
        public ConcurrentDictionary<string, byte[]> Files { get; } = new ConcurrentDictionary<string, byte[]>();

        /// <summary>How often the database password was asked for (GetDbPassword).</summary>
        public int DatabasePasswordRequests { get; private set; }

        public void Dispose()
        {
            _logSampler.Dispose();
            _server.DisposeAsync().AsTask().Wait();
        }

        private void Answer(HttpContext context)
        {
            string path = context.Request.Path.Value.Trim('/');
            byte[] body;
            lock (_lock)
            {
                if (context.Request.Method != "POST")
                {
                    JsonObject response;
                    bool reboot = false;
                    try
                    {
                        response = Command(context.Request.QueryString.Value, out reboot);
                    }
                    catch (Exception)
                    {
                        response = Fault(0x03); // not a command it can read: invalid data
                    }

                    if (reboot)
                    {
                        context.Abort();
                        return;
                    }

                    body = Encoding.UTF8.GetBytes(response.ToJsonString());
                }
                else if (path is "license_file" or "ST_FW_file" or "ED_FW_file")
                {
                    byte[] file = ReadFilePart(context.Request);
                    context.Response.StatusCode = file == null ? 400 : 200;
                    if (file != null)
                    {
                        Files[path] = file;
                    }

                    body = Array.Empty<byte>();
                }
                else if (path is "ST_log_file_csv" or "ST_log_file")
                {
                    body = Encoding.UTF8.GetBytes(path == "ST_log_file" ? LogCsv().Replace(',', '\t') : LogCsv());
                }
                else
                {
                    context.Response.StatusCode = 404;
                    body = Array.Empty<byte>();
                }
            }

            context.Response.Body.Write(body);
        }

        private JsonObject Command(string rawUrl, out bool reboot)
        {
            reboot = false;
            string json = rawUrl.Substring(rawUrl.IndexOf("json=", StringComparison.Ordinal) + 5);
            JsonObject request = JsonNode.Parse(Uri.UnescapeDataString(json)).AsObject();
            string rcpid = (string)request["rcpid"];
            JsonNode data = request["data"];
            bool registered = rcpid != null && Recipes.ContainsKey(rcpid);
            switch (Convert.ToInt64((string)request["cmd"], 16))
            {
                case 0x80000001:
                    Recipes[rcpid] = data?.DeepClone();
                    return Ok(null);
                case 0xC0000002:
                    if (rcpid == "FFFFFFFF")
                    {
                        Recipes.Clear();
                    }

                    return Recipes.TryRemove(rcpid, out _) || rcpid == "FFFFFFFF" ? Ok(null) : Fault(0x06);
                case 0x80000003:
                    if (!registered)
                    {
                        return Fault(0x06);
                    }

                    // the end device answers only for the parameters it has (a value); others are unknown to it
                    return Values.TryGetValue(rcpid, out string value)
                        ? Ok(new JsonObject { ["tstp_val"] = new JsonArray(Hex(_valueTimes.GetValueOrDefault(rcpid, DateTime.UtcNow)), value) })
                        : Fault(0x11);
                case 0x80000004:
                    if (!registered)
                    {
                        return Fault(0x06);
                    }

                    Values[rcpid] = (string)data["val"];
                    _valueTimes[rcpid] = DateTime.UtcNow;
                    return Ok(null);
                case 0x5:
                    // EnableDataTransfer: the endpoints take files at any time
                    return Ok(null);
                case 0xC0000006:
                    return registered
                        ? Ok(new JsonObject { ["min"] = (string)Recipes[rcpid]?["min"] ?? "0", ["max"] = (string)Recipes[rcpid]?["max"] ?? "7FFF" })
                        : Fault(0x06);
                case 0x40000007:
                    int flags = (_loggingStatus != 0 ? 0x02 : 0) | (_endDeviceOta.InProgress ? 0x04 : 0) | (_comboxOta.InProgress ? 0x08 : 0)
                                | 0x10 | (_configurationSelected ? 0x20 : 0);
                    return Ok(new JsonObject { ["status"] = flags.ToString("X2") + "000000", ["version"] = FirmwareVersion.ToString("X") });
                case 0x40000008:
                    DatabasePasswordRequests++;
                    var hash = new JsonArray(Encoding.UTF8.GetBytes(_databasePassword).Select(b => (JsonNode)b.ToString("X2")).ToArray());
                    return Ok(new JsonObject { ["hash"] = hash, ["role"] = _roleHash == null ? "0" : "1" });
                case 0x9:
                    byte[] roleHash = data["hash"].AsArray().Select(b => Convert.ToByte((string)b, 16)).ToArray();
                    bool role = _roleHash != null && roleHash.SequenceEqual(_roleHash);
                    _configurationSelected = true;
                    return Ok(new JsonObject { ["config"] = (role ? _configuration : 0).ToString("X"), ["default"] = role ? "0" : "1" });
                case 0xA:
                    return OverTheAirUpdate(Convert.ToInt32((string)data["action"], 16), out reboot);
                case 0xB:
                    return ControlLogging(data.AsObject());
                case 0xC:
                    return LoadLoggedData((string)data["seek"] == "0");
                default:
                    return Fault(0x01);
            }
        }

        private JsonObject OverTheAirUpdate(int action, out bool reboot)
        {
            reboot = false;
            Ota ota = action <= 2 ? _comboxOta : _endDeviceOta;
            if (action is 1 or 3)
            {
                ota.Start(Files.GetValueOrDefault(action == 1 ? "ST_FW_file" : "ED_FW_file"));
            }
            else if (action is 2 or 4)
            {
                reboot = ota.Read(out int status);
                Match version = Regex.Match(reboot ? Encoding.UTF8.GetString(ota.File) : "", @"(\d+)\.(\d+)");
                if (version.Success)
                {
                    // it restarts with the firmware it flashed, whose text names its version
                    FirmwareVersion = int.Parse(version.Groups[1].Value) << 16 | int.Parse(version.Groups[2].Value);
                }

                return Ok(new JsonObject { ["status"] = status.ToString("X"), ["progress"] = ota.Progress.ToString("X") });
            }

            return Ok(new JsonObject { ["status"] = ota.Status.ToString("X"), ["progress"] = ota.Progress.ToString("X") });
        }

        private JsonObject ControlLogging(JsonObject data)
        {
            switch ((string)data["action"])
            {
                case "1":
                    _loggingStatus = 1;
                    _loggingParameters = (JsonObject)data.DeepClone();
                    _loggingParameters.Remove("action");
                    _loggedIds = Recipes.Keys.Order().ToArray();
                    _logRows.Clear();
                    _logReadPointer = 0;
                    AddLogRow();
                    break;
                case "0":
                    _loggingStatus = _loggingStatus == 1 ? 2 : _loggingStatus;
                    break;
                case "3":
                    _loggingStatus = 0;
                    break;
            }

            var response = new JsonObject
            {
                ["status"] = _loggingStatus.ToString("X"),
                ["space"] = (100 - LogCsv().Length * 100L / LoggingMemoryBytes).ToString("X")
            };
            foreach (var parameter in _loggingStatus == 0 || _loggingParameters == null ? new JsonObject() : _loggingParameters)
            {
                response[parameter.Key] = parameter.Value?.DeepClone();
            }

            return Ok(response);
        }

        private JsonObject LoadLoggedData(bool fromBegin)
        {
            _logReadPointer = fromBegin ? 0 : _logReadPointer;
            var rows = new JsonArray();
            foreach (var row in _logRows.Skip(_logReadPointer))
            {
                var cols = new JsonArray(_loggedIds.Select((id, i) => (JsonNode)new JsonObject
                {
                    ["rcpid"] = id, ["val"] = string.IsNullOrEmpty(row.Values[i]) ? "0" : row.Values[i], ["valid"] = string.IsNullOrEmpty(row.Values[i]) ? "0" : "1"
                }).ToArray());
                rows.Add(new JsonObject { ["tstp"] = Hex(row.Time), ["cols"] = cols });
            }

            _logReadPointer = _logRows.Count;
            return Ok(new JsonObject { ["unread"] = "0", ["rows"] = rows });
        }

        private void SampleLog()
        {
            lock (_lock)
            {
                if (_loggingStatus == 1)
                {
                    AddLogRow();
                }
            }
        }

        private void AddLogRow() => _logRows.Add((DateTime.UtcNow, _loggedIds.Select(id => Values.GetValueOrDefault(id, "")).ToArray()));

        private string LogCsv()
        {
            var csv = new StringBuilder("time");
            csv.AppendJoin("", _loggedIds.Select(id => "," + id)).Append("\r\n");
            foreach (var row in _logRows)
            {
                csv.Append(Hex(row.Time)).AppendJoin("", row.Values.Select(v => "," + v)).Append("\r\n");
            }

            return csv.ToString();
        }

        private static byte[] ReadFilePart(HttpRequest request)
        {
            using var buffer = new MemoryStream();
            request.Body.CopyTo(buffer);
            byte[] body = buffer.ToArray();
            MediaTypeHeaderValue.TryParse(request.ContentType, out MediaTypeHeaderValue contentType);
            string boundary = contentType?.Parameters.FirstOrDefault(p => p.Name == "boundary")?.Value?.Trim('"');
            int start = body.AsSpan().IndexOf("\r\n\r\n"u8);
            int length = start < 0 || boundary == null ? -1 : body.AsSpan(start + 4).IndexOf(Encoding.ASCII.GetBytes("\r\n--" + boundary));
            return length < 0 ? null : body.AsSpan(start + 4, length).ToArray();
        }

        private static string Hex(DateTime time) => ((long)(time - DateTime.UnixEpoch).TotalSeconds).ToString("X");

        private static JsonObject Ok(JsonObject data)
        {
            var response = new JsonObject { ["cmdres"] = "00000000" };
            if (data != null)
            {
                response["data"] = data;
            }

            return response;
        }

        private static JsonObject Fault(int error) => new JsonObject { ["cmdres"] = $"80{error:X2}0000" };

        /// <summary>One firmware update: each status read moves it one step on, as time would.</summary>
        private sealed class Ota
        {
            public bool RebootsWhenFlashed { get; init; }

            public int Status { get; private set; }

            public int Progress { get; private set; }

            /// <summary>The firmware file being flashed.</summary>
            public byte[] File { get; private set; }

            public bool InProgress => Status is >= 1 and <= 5;

            public void Start(byte[] file)
            {
                if (Status == 3)
                {
                    Status = 4; // button pressed: the update is confirmed
                }
                else if (!InProgress)
                {
                    Status = file == null ? 0xC : file.Length == 0 ? 0x8 : 0x1;
                    File = file;
                }
            }

            /// <summary>Reads the status; a final one (done, failed, refused) is reported once. True when the device restarts instead of answering.</summary>
            public bool Read(out int status)
            {
                status = Status;
                switch (Status)
                {
                    case 1:
                    case 2:
                    case 4:
                        status = Status = Status == 4 ? 5 : Status + 1;
                        Progress = 0;
                        return false;
                    case 5 when Progress < 100:
                        Progress += 50;
                        return false;
                    case 5:
                        status = Status = 6;
                        return RebootsWhenFlashed;
                    case 3:
                        return false;
                    default:
                        Status = 0;
                        return false;
                }
            }
        }
    }
}
