/*
 * The app's library calls that no screen reaches, each run once as a caller would.
 */
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Harness;

public class LibraryTests
{
    [Fact]
    public void HttpDownloadResumesFromThePartOnDisk()
    {
        // A 50-byte start of the served file is left as test.mp4. The download must resume from
        // byte 50, which shows in the server log as the range "bytes=50-", and must end with the
        // whole file and a progress of 1.
        Start();
        string dir = Path.Combine(ResourceURL.DataPath, "dl");
        Directory.CreateDirectory(dir);
        byte[] whole = File.ReadAllBytes(Path.Combine(Root, "stubs/Server/files/video/1.mp4"));
        File.WriteAllBytes(Path.Combine(dir, "test.mp4"), whole[..50]);
        HttpDownLoad dl = new HttpDownLoad();
        bool called = false;
        dl.DownLoad("http://127.0.0.1:" + Server.HttpPort + "/video/1.mp4", dir, () => called = true);
        Assert.True(WaitFor(() => called));
        Assert.Equal(whole, File.ReadAllBytes(Path.Combine(dir, "test.mp4")));
        Assert.Equal(1f, dl.progress);
        Assert.Contains("bytes=50-", ServerText());
    }

    [Fact]
    public void AssetBundleLoaderLoadsBatchesQueuesAndWaits()
    {
        // Ten callbacks are expected: one single load, two batch items plus the batch end, two
        // queue items plus the queue end, one wait, and the level's progress and loaded calls.
        Start();
        string version = AssetBundleLoader.StreamingAssetsPath2Url("Version1.txt");
        string data = AssetBundleLoader.StreamingAssetsPath2Url("data.data");
        List<string> got = new List<string>();
        AssetBundleLoader.LoadRS(SourceType.Streaming, version, (www, u) => got.Add("one:" + u + ":" + www.text.Contains("Version")), "u");
        AssetBundleLoader.LoadBatchRS(SourceType.Streaming, new List<string> { "Version1.txt", "no/such/file", "data.data" },
            (www, u) => got.Add("batch:" + (www.assetBundle != null)), null, (urls, u) => got.Add("done:" + urls.Count), null);
        Queue<KeyValuePair<string, AssetBundleLoader.CallbackDel>> queue = new Queue<KeyValuePair<string, AssetBundleLoader.CallbackDel>>();
        queue.Enqueue(new KeyValuePair<string, AssetBundleLoader.CallbackDel>(data, (www, u) => got.Add("q1")));
        queue.Enqueue(new KeyValuePair<string, AssetBundleLoader.CallbackDel>(version, (www, u) => got.Add("q2")));
        AssetBundleLoader.LoadQueue(queue, () => got.Add("queue done"));
        AssetBundleLoader.Wait(1, u => got.Add("waited"));
        AssetBundleLoader.LoadRS("file:///no/such/file", (www, u) => got.Add("never"));
        // Only the level entries start with "l", so the filter below picks exactly its progress
        // 0.9 and loaded calls.
        AssetBundleLoader.LoadPlatformLevelRS("data.data", "level", (a, u) => got.Add("level:" + a.progress), null, (a, u) => got.Add("loaded:" + a.isDone), null);
        Assert.True(WaitFor(() => got.Count == 10), string.Join(",", got));
        Assert.Contains("one:u:True", got);
        Assert.Equal(new[] { "batch:False", "batch:True", "done:3" }, got.FindAll(g => g.StartsWith("batch") || g.StartsWith("done")));
        Assert.Equal(new[] { "level:0.9", "loaded:True" }, got.FindAll(g => g.StartsWith("l")));
        // Queued loads report in queue order, before the queue's end callback.
        Assert.Equal(new[] { "q1", "q2", "queue done" }, got.FindAll(g => g.StartsWith("q")));
        Assert.Contains("waited", got);
        // A load of a missing file never calls back.
        Assert.DoesNotContain("never", got);
    }

    [Fact]
    public void AudioManagerPlaysSoundsAndOneBackgroundTrack()
    {
        Start();
        // An unknown sound name gives null instead of a source.
        AudioSource sound = AudioManager.PlaySound("click");
        Assert.True(sound.isPlaying);
        Assert.Null(AudioManager.PlaySound("none"));
        // A second PlayBGM leaves one looping source on the camera rather than adding another.
        AudioManager.PlayBGM("click");
        AudioManager.PlayBGM("click");
        Assert.Single(Camera.main.GetComponents<AudioSource>());
        Assert.True(Camera.main.GetComponent<AudioSource>().loop);
        // After 1.2 s the one-shot sound's source compares equal to null, as a destroyed object
        // does, while the background track still plays.
        Engine.Run(1.2f);
        Assert.True(sound == null);
        Assert.True(Camera.main.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void EffectsScaleAnimateAndFit()
    {
        Start();
        Transform t = new GameObject("button", typeof(RectTransform)).transform;
        UIItweenEffect.GetInstance().ButtonEffect(t);
        // After 0.6 s the button scale has settled near 1.1.
        Engine.Run(0.6f);
        Assert.InRange(t.localScale.x, 1.09f, 1.1f);
        Assert.True(t.GetComponent<RectTransform>().IsSameOrSubclassOf<Transform>());

        GameObject anim = new GameObject("anim", typeof(RectTransform));
        anim.AddComponent<RawImage>();
        UIEffect effect = anim.AddComponent<UIEffect>();
        effect.textrue = new Texture2D(200, 100);
        // A 200 by 100 texture cut into 2 columns and 1 row gives 100 by 100 frames. After 0.15 s
        // with a step of 0.1, the second frame shows, at uv x 0.5. UIScale leaves the scale at
        // one.
        effect.x = 2; effect.y = 1; effect.count = 2; effect.detal = 0.1f;
        anim.AddComponent<UIScale>();
        Engine.Run(0.15f);
        Assert.Equal(new Vector2(100, 100), anim.GetComponent<RectTransform>().sizeDelta);
        Assert.Equal(0.5f, anim.GetComponent<RawImage>().uvRect.x);
        Assert.Equal(Vector3.one, anim.transform.localScale);
    }

    [Fact]
    public void SliderFollowsTheScrollAndScrollerSizesToItsChildren()
    {
        Start();
        GameObject view = new GameObject("view", typeof(RectTransform));
        ScrollRect scroll = view.AddComponent<ScrollRect>();
        GameObject content = new GameObject("content", typeof(RectTransform));
        content.transform.SetParent(view.transform);
        content.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 300);
        scroll.content = content.GetComponent<RectTransform>();
        GameObject bar = new GameObject("bar", typeof(RectTransform));
        bar.AddComponent<Slider>();
        SliderAssist assist = bar.AddComponent<SliderAssist>();
        assist.scrollRect = scroll;
        assist.contentTF = scroll.content;
        // The slider runs opposite to the scroll: a scroll position of 0.25 gives a slider value
        // of 1 - 0.25 = 0.75.
        scroll.verticalNormalizedPosition = 0.25f;
        Engine.Run(0.05f);
        Assert.Equal(0.75f, bar.GetComponent<Slider>().value, 3);

        GameObject list = new GameObject("list", typeof(RectTransform));
        // UpdateScroller sizes the list to 100 by 200 from these two rows, at y 0 and y -120.
        foreach (float y in new[] { 0f, -120f })
        {
            GameObject row = new GameObject("row", typeof(RectTransform));
            row.transform.SetParent(list.transform);
            row.transform.localPosition = new Vector3(0, y, 0);
        }
        list.AddComponent<UpdateScroller>();
        Engine.Run(0.05f);
        Assert.Equal(new Vector2(100, 200), list.GetComponent<RectTransform>().sizeDelta);
    }

    [Fact]
    public void BrandComesFromTheJavaSide()
    {
        Start();
        GameObject go = new GameObject("brand");
        GetBrand brand = go.AddComponent<GetBrand>();
        brand.txt = go.AddComponent<Text>();
        // The brand text is filled from the Java side's answer, "HUAWEI", within a few frames.
        Engine.Run(0.05f);
        Assert.Equal("HUAWEI", brand.txt.text);
    }

    [Fact]
    public void ResourcesTexturesAndTablesLoadByName()
    {
        Start();
        // Loads by name are cached, and ResourceManager1 returns the same object as
        // ResourceManager.
        Assert.Same(ResourceManager.Load("tips"), ResourceManager.Load("tips"));
        Assert.Same(ResourceManager1.Load("tips"), ResourceManager.Load("tips"));
        Assert.Null(ResourceManager1.Load("nothing"));
        Assert.StartsWith("jar:file://", ResourceURL.PathPreFix);
        Assert.EndsWith("/test/", ResourceURL.DataPath);
        // LoadTexture reads DataPath/Image/<name>.png. The copied picture is 320 by 180.
        string png = Path.Combine(ResourceURL.DataPath, "Image/video/7.png");
        Directory.CreateDirectory(Path.GetDirectoryName(png));
        File.Copy(Path.Combine(Root, "src/Resources/Image/lesson1.png"), png, true);
        Assert.Equal(320, LoadJson.LoadTexture("video/7").width);
        Assert.Null(LoadJson.LoadTexture("video/none.png"));
        RawImage raw = new GameObject("raw").AddComponent<RawImage>();
        LoadJson.LoadTexture("video/7", raw);
        Texture2D got = null;
        ResourceManager1.WWWLoad(png, tex => got = tex);
        Assert.True(WaitFor(() => raw.texture != null && got != null));
        Assert.Equal(180, got.height);
        Texture2D again = null;
        // A second WWWLoad of the same path gives the same texture object.
        ResourceManager1.WWWLoad(png, tex => again = tex);
        Assert.Same(got, again);
        // The video table has 12 rows.
        Assert.Equal(12, LocalData<VideoInfo>.Get().list.Count);
    }

    [Fact]
    public void UiBaseShowsViewsOnTheCanvasAndItsLayers()
    {
        Start();
        // Shown views and the bottom layer are parented to the Canvas. The loading canvas shows
        // "加载中".
        GameObject tips = UIBase.Show("tips");
        Assert.Same(UIBase.MainUI, tips.transform.parent);
        Assert.Equal("Canvas", UIBase.MainUI.name);
        Transform bottom = UIBase.BottomUI;
        Assert.Same(UIBase.MainUI, bottom.parent);
        Assert.True(bottom is RectTransform);
        Assert.Equal("加载中", UIBase.LoadingCanvas.transform.Find("Text").GetComponent<Text>().text);
    }

    [Fact]
    public void ServerEventSendersReachTheServer()
    {
        Start();
        // Frames run before the senders are called.
        Engine.Run(0.2f);
        ServerEvent.Register(AccountType.weChat, "WX77");
        ServerEvent.Login("WX77", "phone", AccountType.weChat);
        ServerEvent.GetLoginState("WX77", "phone", AccountType.weChat);
        ServerEvent.GetPlayList("101", "", "");
        ServerEvent.SaveFeedBack("", "标题", "内容", "1");
        ServerEvent.GetFeedBack("", "", "", "1");
        // getFeedBack is the last sender, so once its reply is logged the earlier replies are
        // checked. A weChat login id appears with the prefix wx_.
        Assert.True(WaitFor(() => ServerText().Contains("\"type\":\"getFeedBack\",\"state\":0")));
        string log = ServerText();
        Assert.Contains("\"type\":\"getPlayList\",\"state\":0", log);
        Assert.Contains("\"type\":\"getLoginState\",\"state\":0", log);
        Assert.Matches("\"type\":\"login\",\"state\":0[^\n]*wx_WX77", log);
        Assert.Contains("内容", log);
    }
}
