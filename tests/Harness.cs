/*
 * Runs the app as the player does, against the server stand-in started in this process: the app's
 * socket and its HTTP calls (through http_proxy) reach it; each Start begins a new phone session.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Harness
{
    public static readonly string Root = FindRoot();
    public static readonly AppServer Server;
    public static readonly StringWriter ServerLog = new StringWriter();
    public static readonly List<string> Log = new List<string>();
    static readonly string Persistent = Path.Combine(Path.GetTempPath(), "app-tests-" + Environment.ProcessId);

    static Harness()
    {
        Server = new AppServer(new ServerSettings
        {
            TcpPort = 0, HttpPort = 0,
            FilesDir = Path.Combine(Root, "stubs/Server/files"), TablesDir = Path.Combine(Root, "src/StreamingAssets/data")
        });
        Server.Log = TextWriter.Synchronized(ServerLog);
        Server.Start();
        Environment.SetEnvironmentVariable("APP_SERVER", "127.0.0.1:" + Server.TcpPort);
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + Server.HttpPort);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Persistent);
        Debug.Logged += line => { lock (Log) Log.Add(line); };
    }

    static string FindRoot()
    {
        string dir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "stubs"))) dir = Path.GetDirectoryName(dir);
        return dir;
    }

    /// <summary>Starts the app as on a phone; fresh wipes its saved data first.</summary>
    public static Player Start(bool fresh = true)
    {
        Engine.Reset();
        typeof(EventDispatcher).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Main.formList.Clear();
        LoginContorller.versionlist.Clear();
        Cache.userData = null;
        MainForm.valuechange = false;
        VideoList.serverinfo = null;
        LoadJson.inited = false;
        if (fresh && Directory.Exists(Persistent)) Directory.Delete(Persistent, true);
        lock (Log) Log.Clear();
        Engine.Boot(typeof(AppManager).Assembly);
        return new Player(TextWriter.Null, false);
    }

    /// <summary>Runs frames (with real time for the server to answer) until the condition holds.</summary>
    public static bool WaitFor(Func<bool> condition, float seconds = 10)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (DateTime.Now < end)
        {
            if (condition()) return true;
            Engine.Step(1f / 60);
            Thread.Sleep(10);
        }
        return condition();
    }

    /// <summary>Starts the app and waits until the update check has led to the login screen.</summary>
    public static Player AtLogin()
    {
        Player p = Start();
        Assert.True(WaitFor(() => GameObject.Find("UpdateForm(Clone)") != null));
        Assert.True(WaitFor(() => GameObject.Find("UpdateForm(Clone)") == null && Active("Canvas/panel_start")));
        return p;
    }

    public static bool Active(string path) { return Player.Find(path) != null; }
    public static string Text(string path) { return Player.Find(path).GetComponent<UnityEngine.UI.Text>().text; }
    public static bool Logged(string text) { lock (Log) return Log.Any(l => l.Contains(text)); }
    public static bool Tip(string text)
    {
        return Engine.Roots.SelectMany(r => r.GetComponentsInChildren<UnityEngine.UI.Text>()).Any(t => t.transform.parent.name.StartsWith("tips") && t.text == text);
    }

    public static string ServerText() { lock (Server.Log) return ServerLog.ToString(); }

    /// <summary>Clicks a get-code button and returns the new SMS code the server sent to the phone.</summary>
    public static string NewCode(Player p, string button, string phone)
    {
        Func<MatchCollection> codes = () => Regex.Matches(ServerText(), "验证码 " + phone + ": (\\d+)");
        int before = codes().Count;
        p.Execute("click " + button);
        Assert.True(WaitFor(() => codes().Count > before));
        return codes().Last().Groups[1].Value;
    }

    public const string Pwd = "Canvas/panel_start/Content/Login_password/";
    public const string Sms = "Canvas/panel_start/Content/Login_code/";

    /// <summary>Registers a phone account through the server as the register screen does.</summary>
    public static void Register(Player p, string phone, string password)
    {
        p.Execute("click " + Pwd + "Button_register");
        string view = Pwd + "register(Clone)/";
        p.Execute("wait 0.1");
        p.Execute("type " + view + "InputField_phone " + phone);
        p.Execute("type " + view + "InputField_code " + NewCode(p, view + "InputField_code/Button_Get", phone));
        p.Execute("type " + view + "InputField_password " + password);
        p.Execute("click " + view + "Button_ok");
        Assert.True(WaitFor(() => !Active(Pwd + "register(Clone)")));
    }

    public const string Home = "Canvas/MainPanel/Main/Content/zhuye/Content/";

    /// <summary>Whether the home page's chosen course shows its star n.</summary>
    public static bool Star(int n) { return Player.Find(Home + "StudyVideo/Stars/Star" + n).GetComponent<UnityEngine.UI.Toggle>().isOn; }

    /// <summary>Whether the server has saved this many stars of the video for the logged-in user.</summary>
    public static bool Saved(string video, int stars)
    {
        return ServerText().Contains("'userId':'" + Cache.userData.data[0].userId + "','videoId':'" + video + "','isBuy':'0','isLearn':'" + stars + "'");
    }

    /// <summary>A new account logged in, on the home page with its course buttons.</summary>
    public static Player LoggedIn(string phone)
    {
        Player p = AtLogin();
        Register(p, phone, "pw");
        Login(p, phone, "pw");
        Assert.True(WaitFor(() => Active(Home + "Courses/Content/Courses_Button(Clone)") && Active("Canvas/FullScreen/UserInfoPanel(Clone)")));
        p.Execute("wait 0.2");
        return p;
    }

    /// <summary>Stores stars on the server for the logged-in user, then starts the app again.</summary>
    public static Player WithStars(string phone, params string[] videoStars)
    {
        LoggedIn(phone);
        string user = Cache.userData.data[0].userId;
        Func<int> saved = () => Regex.Matches(ServerText(), "\"type\":\"saveVideoInfo\"").Count;
        int before = saved();
        for (int i = 0; i < videoStars.Length; i += 2) ServerEvent.SaveVideoInfo(string.Empty, user, videoStars[i], "0", videoStars[i + 1]);
        Assert.True(WaitFor(() => saved() >= before + videoStars.Length / 2));
        Player p = Start(fresh: false);
        Assert.True(WaitFor(() => Active(Home + "Courses/Content/Courses_Button(Clone)") && VideoList.serverinfo != null && !MainForm.valuechange));
        p.Execute("wait 0.5");
        return p;
    }

    /// <summary>Logs in with a phone and password from the login screen.</summary>
    public static void Login(Player p, string phone, string password)
    {
        p.Execute("type " + Pwd + "InputField_phone " + phone);
        p.Execute("type " + Pwd + "InputField_code " + password);
        p.Execute("click " + Pwd + "Button_Login");
    }
}
