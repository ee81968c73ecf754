// Stands in for the web servers the app calls: the update server (download.action: Version1.txt,
// resource/..., the app package), the video host (/video/<id>.mp4) and the reverse geocoder
// (/geocoder). Raw HTTP/1.1 so that proxy-form request lines (through http_proxy) work too.
using System.Globalization;
using System.IO.Compression;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public partial class AppServer
{
    static readonly (string province, string city, double lat, double lng)[] cities =
    {
        ("北京市", "北京市", 39.90, 116.40), ("上海市", "上海市", 31.23, 121.47), ("天津市", "天津市", 39.13, 117.20),
        ("重庆市", "重庆市", 29.56, 106.55), ("广东省", "广州市", 23.13, 113.26), ("广东省", "深圳市", 22.54, 114.06),
        ("四川省", "成都市", 30.57, 104.07), ("浙江省", "杭州市", 30.27, 120.15), ("江苏省", "南京市", 32.06, 118.80),
        ("湖北省", "武汉市", 30.59, 114.31), ("陕西省", "西安市", 34.34, 108.94), ("辽宁省", "沈阳市", 41.80, 123.43),
        ("黑龙江省", "哈尔滨市", 45.80, 126.53),
    };

    static readonly (int, string, byte[]) NotFound = (404, "text/plain", Encoding.ASCII.GetBytes("not found"));

    // One request a connection, answered with Connection: close.
    async Task ServeHttp(NetworkStream s)
    {
        StreamReader reader = new StreamReader(s, Encoding.ASCII);
        string line = await reader.ReadLineAsync(), range = null;
        if (line == null) return;
        for (string h; !string.IsNullOrEmpty(h = await reader.ReadLineAsync());)
            if (h.StartsWith("Range:", StringComparison.OrdinalIgnoreCase)) range = h.Substring(6).Trim();
        string[] parts = line.Split(' ');
        string method = parts[0], target = parts.Length > 1 ? parts[1] : "/";
        int scheme = target.IndexOf("://");
        if (scheme >= 0)
        {
            int slash = target.IndexOf('/', scheme + 3);
            target = slash < 0 ? "/" : target.Substring(slash);
        }
        int q = target.IndexOf('?');
        Dictionary<string, string> query = new Dictionary<string, string>();
        if (q >= 0)
            foreach (string kv in target.Substring(q + 1).Split('&'))
            {
                int eq = kv.IndexOf('=');
                if (eq > 0) query[Uri.UnescapeDataString(kv.Substring(0, eq))] = Uri.UnescapeDataString(kv.Substring(eq + 1));
            }
        string path = Uri.UnescapeDataString(q < 0 ? target : target.Substring(0, q));
        (int status, string ctype, byte[] body) = method == "GET" || method == "HEAD" ? Route(path, query) : (405, "text/plain", new byte[0]);

        int from = 0, to = body.Length - 1;
        // Only a single range written as bytes=N- or bytes=N-M is honoured; a suffix range such as
        // bytes=-500 or a list of ranges does not match, so the whole body goes out with 200,
        // which HTTP allows a server to do in place of a partial answer.
        Match m = status == 200 && range != null ? Regex.Match(range, @"^bytes=(\d+)-(\d*)$") : Match.Empty;
        if (m.Success)
        {
            from = int.Parse(m.Groups[1].Value);
            if (m.Groups[2].Value != string.Empty) to = Math.Min(to, int.Parse(m.Groups[2].Value));
            status = from <= to ? 206 : 416;
        }
        int length = status == 416 ? 0 : to - from + 1;
        StringBuilder head = new StringBuilder("HTTP/1.1 " + status + " " + status switch
        {
            200 => "OK", 206 => "Partial Content", 404 => "Not Found", 416 => "Range Not Satisfiable", _ => "Method Not Allowed"
        } + "\r\n");
        head.Append("Content-Type: " + ctype + "\r\nContent-Length: " + length + "\r\nAccept-Ranges: bytes\r\nConnection: close\r\n");
        if (status == 206) head.Append("Content-Range: bytes " + from + "-" + to + "/" + body.Length + "\r\n");
        if (status == 416) head.Append("Content-Range: bytes */" + body.Length + "\r\n");
        Print("HTTP " + method + " " + target + (range != null ? " " + range : string.Empty) + " -> " + status);
        await s.WriteAsync(Encoding.ASCII.GetBytes(head.Append("\r\n").ToString()));
        if (method != "HEAD") await s.WriteAsync(body, from, length);
    }

    (int, string, byte[]) Route(string path, Dictionary<string, string> query)
    {
        if (path.EndsWith("download.action"))
        {
            string file = query.GetValueOrDefault("fileName") ?? string.Empty;
            if (!file.StartsWith("/caocao/")) return NotFound;
            string rel = file.Substring(8);
            if (rel.Split('/', '\\').Contains("..")) return NotFound;
            if (rel == "Version1.txt") return (200, "text/plain; charset=utf-8", VersionFile());
            if (rel == "resource/data.data") return (200, "application/octet-stream", PackTables());
            if (rel.StartsWith("resource/") || rel == Settings.Packagename) return FileAt(Path.Combine(Settings.FilesDir, rel));
            return NotFound;
        }
        if (path == "/geocoder") return (200, "application/json; charset=utf-8", Geocode(query.GetValueOrDefault("location") ?? string.Empty));
        if (path.StartsWith("/video/") && path.EndsWith(".mp4")) return FileAt(VideoFile(path.Substring(7, path.Length - 11)));
        return NotFound;
    }

    static (int, string, byte[]) FileAt(string path)
    {
        if (path == null || !File.Exists(path)) return NotFound;
        string ctype = Path.GetExtension(path).ToLowerInvariant() switch
        {
            ".mp4" => "video/mp4", ".png" => "image/png", ".json" => "application/json", ".txt" => "text/plain; charset=utf-8",
            _ => "application/octet-stream"
        };
        return (200, ctype, File.ReadAllBytes(path));
    }

    // Version1.txt: the settings' version, and every update file with its MD5 as "path|md5".
    byte[] VersionFile()
    {
        SortedDictionary<string, string> files = new SortedDictionary<string, string>(StringComparer.Ordinal);
        string dir = Path.Combine(Settings.FilesDir, "resource");
        if (Directory.Exists(dir))
            foreach (string f in Directory.EnumerateFiles(dir, "*", SearchOption.AllDirectories))
                files[Path.GetRelativePath(dir, f).Replace('\\', '/')] = Convert.ToHexStringLower(MD5.HashData(File.ReadAllBytes(f)));
        files["data.data"] = Convert.ToHexStringLower(MD5.HashData(PackTables()));
        JObject v = new JObject
        {
            ["Version"] = Settings.Version, ["Trigger"] = Settings.Trigger, ["Packagename"] = Settings.Packagename,
            ["VersionInfo"] = Settings.VersionInfo, ["VersionList"] = new JArray(),
            ["Files"] = new JArray(files.Select(f => f.Key + "|" + f.Value)),
        };
        return Encoding.UTF8.GetBytes(v.ToString(Formatting.Indented));
    }

    // data.data: the tables' *.json zipped by file name, sorted, with a fixed timestamp so the
    // bytes (and MD5) only change with the tables.
    byte[] PackTables()
    {
        MemoryStream ms = new MemoryStream();
        using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            if (Directory.Exists(Settings.TablesDir))
                foreach (string f in Directory.GetFiles(Settings.TablesDir, "*.json").OrderBy(Path.GetFileName, StringComparer.Ordinal))
                {
                    ZipArchiveEntry e = zip.CreateEntry(Path.GetFileName(f));
                    e.LastWriteTime = new DateTime(2000, 1, 1);
                    using Stream w = e.Open();
                    w.Write(File.ReadAllBytes(f));
                }
        return ms.ToArray();
    }

    // Nearest city of the table to "LAT,LNG".
    static byte[] Geocode(string location)
    {
        string[] ll = location.Split(',');
        JObject o;
        if (ll.Length != 2 || !double.TryParse(ll[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double lat)
            || !double.TryParse(ll[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double lng)
            || Math.Abs(lat) > 90 || Math.Abs(lng) > 180)
            o = new JObject { ["status"] = 1, ["msg"] = "坐标格式错误" };
        else
        {
            double k = Math.Cos(lat * Math.PI / 180);
            var c = cities.MinBy(c => Math.Pow(c.lat - lat, 2) + Math.Pow((c.lng - lng) * k, 2));
            o = new JObject
            {
                ["status"] = 0,
                ["result"] = new JObject
                {
                    ["location"] = new JObject { ["lng"] = lng, ["lat"] = lat },
                    ["formatted_address"] = c.province == c.city ? c.city : c.province + c.city,
                    ["addressComponent"] = new JObject { ["province"] = c.province, ["city"] = c.city },
                },
            };
        }
        return Encoding.UTF8.GetBytes(o.ToString(Formatting.None));
    }
}
