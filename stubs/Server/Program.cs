// Stands in for the app's server and web servers as a program: settings from environment
// variables (SERVER_*), then serves until the process is ended.
public class ServerSettings
{
    public int TcpPort = 8885, HttpPort = 8886, Trigger = 0;
    public string FilesDir = "stubs/Server/files", TablesDir = "src/StreamingAssets/data", Version = "1.0",
        VersionInfo = "版本更新内容：\n1. 新增课程视频与配套练习\n2. 优化登录与个人资料填写\n3. 修复已知问题",
        Packagename = "app.apk", VideoBase = null;
}

static class Program
{
    static string Env(string name, string value)
    {
        string v = Environment.GetEnvironmentVariable(name);
        return string.IsNullOrEmpty(v) ? value : v;
    }

    static void Main()
    {
        ServerSettings s = new ServerSettings();
        s.TcpPort = int.Parse(Env("SERVER_TCP_PORT", s.TcpPort.ToString()));
        s.HttpPort = int.Parse(Env("SERVER_HTTP_PORT", s.HttpPort.ToString()));
        s.Trigger = int.Parse(Env("SERVER_TRIGGER", s.Trigger.ToString()));
        s.FilesDir = Env("SERVER_FILES", s.FilesDir);
        s.TablesDir = Env("SERVER_TABLES", s.TablesDir);
        s.Version = Env("SERVER_VERSION", s.Version);
        s.VersionInfo = Env("SERVER_VERSION_INFO", s.VersionInfo);
        s.Packagename = Env("SERVER_PACKAGE", s.Packagename);
        s.VideoBase = Env("SERVER_VIDEO_BASE", s.VideoBase);
        AppServer server = new AppServer(s);
        server.Start();
        server.Log.WriteLine("服务器已启动 TCP 127.0.0.1:" + server.TcpPort + " HTTP 127.0.0.1:" + server.HttpPort);
        Thread.Sleep(Timeout.Infinite);
    }
}
