/*
 * The update check against the update server stand-in.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Harness;

public class UpdateTests
{
    /// <summary>
    /// Counts the download requests logged as "uri=" lines. The lock is taken because Log is shared
    /// with the code that appends to it.
    /// </summary>
    static int Fetched() { lock (Log) return Log.Count(l => l.StartsWith("uri=")); }

    /// <summary>
    /// The tables are copied to a new temp folder so that VideoInfo.json can be edited. TablesDir
    /// is put back in the finally block, even if an assertion fails.
    /// </summary>
    [Fact]
    public void NewDataFilesAreFetchedByMd5AndTheTablesReloaded()
    {
        string tables = Path.Combine(Path.GetTempPath(), "tables-" + System.Guid.NewGuid());
        Directory.CreateDirectory(tables);
        foreach (string f in Directory.GetFiles(Server.Settings.TablesDir)) File.Copy(f, Path.Combine(tables, Path.GetFileName(f)));
        string old = Server.Settings.TablesDir;
        try
        {
            Server.Settings.TablesDir = tables;
            Player p = AtLogin();
            // On the first start no data files are present locally, so all 19 are fetched. The
            // new-message dialog then shows the server's version text.
            Assert.Equal(19, Fetched());
            Assert.True(Active("Canvas/NewMessage(Clone)"));
            Assert.Equal(Server.Settings.VersionInfo, Text("Canvas/NewMessage(Clone)/Image (1)/content/Text"));
            p.Execute("click Canvas/NewMessage(Clone)/Image (1)/Button");
            p.Execute("wait 0.1");
            Assert.False(Active("Canvas/NewMessage(Clone)"));
            Register(p, "13900000010", "pw");
            Login(p, "13900000010", "pw");
            Assert.True(WaitFor(() => Active("Canvas/MainPanel")));

            // With nothing changed, the second start reports the latest version and fetches no
            // files.
            Start(fresh: false);
            Assert.True(WaitFor(() => Active("Canvas/UpdateForm(Clone)") && Text("Canvas/UpdateForm(Clone)/loadinfo") == "当前为最新版本"));
            Assert.True(WaitFor(() => Active("Canvas/MainPanel")));
            Assert.Equal(0, Fetched());

            // Changing one title changes that file's MD5, so exactly one file is fetched, logged
            // as resource/data.data. The reloaded table shows the new title on the home page.
            string video = Path.Combine(tables, "VideoInfo.json");
            File.WriteAllText(video, File.ReadAllText(video).Replace("认识数轴", "数轴新讲"));
            Start(fresh: false);
            Assert.True(WaitFor(() => Active("Canvas/NewMessage(Clone)")));
            Assert.Equal(1, Fetched());
            Assert.True(Logged("resource/data.data"));
            Assert.True(WaitFor(() => Text("Canvas/MainPanel/Main/Content/zhuye/Content/StudyVideo/text_Title") == "数轴新讲"));
        }
        finally
        {
            Server.Settings.TablesDir = old;
        }
    }

    [Fact]
    public void OnlyDataFilesWhoseMd5DiffersAreFetched()
    {
        Start();
        // DownLoadData is called directly here, so a CheckUpdate instance is created and assigned
        // to CheckUpdate.Instance first.
        CheckUpdate.Instance = new GameObject("check").AddComponent<CheckUpdate>();
        string file = Path.Combine(ResourceURL.DataPath, "same.txt");
        File.WriteAllText(file, "x");
        string md5 = SelfAdaptionTools.Md5file(file);
        // Each entry is "name|md5". A file whose MD5 matches is skipped, and names that climb out
        // of DataPath with ".." are not fetched either. So this list returns false, while adding
        // data.data with a differing MD5 returns true.
        Assert.False(CheckUpdate.DownLoadData(new List<string> { "same.txt|" + md5, "../outside.txt|0", "a/../../b.txt|0" }));
        Assert.True(CheckUpdate.DownLoadData(new List<string> { "same.txt|" + md5, "data.data|0" }));
    }

    [Fact]
    public void AnUnreachableServerGoesOnToLogin()
    {
        string url = CheckUpdate.WebUrl;
        try
        {
            // Nothing is expected to answer on port 9 of the local host. The update form must show
            // its "cannot connect" text and still go on to the login page. The URL is restored in
            // the finally block.
            CheckUpdate.WebUrl = "http://127.0.0.1:9/none/";
            Start();
            Assert.True(WaitFor(() => Active("Canvas/UpdateForm(Clone)") && Text("Canvas/UpdateForm(Clone)/loadinfo") == "无法连接服务器"));
            Assert.True(WaitFor(() => !Active("Canvas/UpdateForm(Clone)") && Active("Canvas/panel_start")));
        }
        finally
        {
            CheckUpdate.WebUrl = url;
        }
    }

    [Fact]
    public void ANewerVersionAsksToUpdateAndAChangedTriggerForcesIt()
    {
        try
        {
            // A server version of 2.0 is newer than the app's, so a dialog with a cancel button
            // asks to update, and cancel continues to login.
            Server.Settings.Version = "2.0";
            Player p = Start();
            Assert.True(WaitFor(() => Active("Canvas/Dialog(Clone)/content/cancel")));
            Assert.Equal("发现最新版本\n是否进行更新", Text("Canvas/Dialog(Clone)/content/Text"));
            p.Execute("click Canvas/Dialog(Clone)/content/cancel");
            Assert.True(WaitFor(() => !Active("Canvas/UpdateForm(Clone)") && Active("Canvas/panel_start")));

            Server.Settings.Trigger = 1;
            p = Start();
            Assert.True(WaitFor(() => Active("Canvas/Dialog(Clone)/content/ok")));
            Assert.Equal("当前版本已经无法使用，请更新", Text("Canvas/Dialog(Clone)/content/Text"));
            Assert.False(Active("Canvas/Dialog(Clone)/content/cancel"));
            p.Execute("click Canvas/Dialog(Clone)/content/ok");
            Assert.True(Logged("startActivity") && Logged("market://details?id="));
        }
        finally
        {
            Server.Settings.Version = "1.0";
            Server.Settings.Trigger = 0;
        }
    }
}
