/*
 * The rules the screens rest on, through the app's own code.
 */
using System.Collections.Generic;
using System.IO;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class RuleTests
{
    /// <summary>
    /// Minutes are not padded, seconds always have two digits and fractions are cut off. For
    /// example, 65.9 becomes 65 seconds, which is 1 minute 5 seconds, printed "1:05"; 750 gives 12
    /// minutes 30 seconds, printed "12:30".
    /// </summary>
    [Fact]
    public void TimeStringPadsSecondsOnly()
    {
        Assert.Equal("0:00", SelfAdaptionTools.GetTimeStr(0));
        Assert.Equal("1:05", SelfAdaptionTools.GetTimeStr(65.9f));
        Assert.Equal("12:30", SelfAdaptionTools.GetTimeStr(750));
    }

    /// <summary>
    /// Ten is written 十 alone, not 一十, and teens and higher tens join the parts: 11 gives 十一 and 23
    /// gives 二十三.
    /// </summary>
    [Fact]
    public void CourseNumbersAreChinese()
    {
        CoursesScrollView view = new GameObject("c").AddComponent<CoursesScrollView>();
        Assert.Equal("一", view.GetChinese("1"));
        Assert.Equal("十", view.GetChinese("10"));
        Assert.Equal("十一", view.GetChinese("11"));
        Assert.Equal("二十三", view.GetChinese("23"));
    }

    /// <summary>
    /// Builds a step whose only varying part is its NextStep text.
    /// </summary>
    static StepInfo Step(string next) { return new StepInfo { StepID = "q", NextStep = next, StepType = 0 }; }

    /// <summary>
    /// NextStep reads NextStep as "choice:id" entries separated by "|". The entry naming the choice
    /// is taken (B gives s5), a bare id is used as is, and a bare id after labelled ones serves as
    /// the fallback. An X entry earlier in the list wins even when a later entry names the choice.
    /// No match, or empty text, gives null. The four non-null results leave four children under tf.
    /// </summary>
    [Fact]
    public void NextStepFollowsTheChoice()
    {
        Harness.Start();
        StepAction.Init();
        Transform tf = new GameObject("steps").transform;
        Assert.Equal("s5", StepAction.NextStep(Step("A:s4|B:s5"), tf, "B").StepID);
        Assert.Equal("s4", StepAction.NextStep(Step("X:s4|B:s5"), tf, "B").StepID);
        Assert.Equal("s2", StepAction.NextStep(Step("s2"), tf, "C").StepID);
        Assert.Equal("s5", StepAction.NextStep(Step("A:s4|s5"), tf, "B").StepID);
        Assert.Null(StepAction.NextStep(Step("A:s4"), tf, "C"));
        Assert.Null(StepAction.NextStep(Step(""), tf, "A"));
        Assert.Equal(4, tf.childCount);
    }

    [Fact]
    public void AssetPathsJoinUnderTheirFolder()
    {
        // A path already under the folder keeps its form; otherwise the folder is put in front. A
        // folder given without its leading slash still matches "/app/x".
        Assert.Equal("/app/Data/ui/main.ab", AssetBundleLoader.AssetPath2FullPath("/app/Data", "/ui/main.ab"));
        Assert.Equal("/app/x", AssetBundleLoader.AssetPath2FullPath("app", "/app/x"));
        Assert.Equal("/app/Data/ui/main.ab", AssetBundleLoader.AssetPath2FullPath("/app/Data", "/app/Data/ui/main.ab"));
        Assert.Equal("file:///app/Data/a b", AssetBundleLoader.Path2Url("/app/Data", "a b"));
        Assert.Equal("http://h/dir/x/y.png", AssetBundleLoader.CombineUrl("http://h/dir/", "\\x\\y.png"));
        Assert.Equal(string.Empty, AssetBundleLoader.CombineUrl("http://h", null));
    }

    /// <summary>
    /// The first two bytes hold a little-endian length, read back as bytes[0] | bytes[1] &lt;&lt;
    /// 8. That length must equal the count of UTF-8 bytes after it; each Chinese character takes
    /// three bytes.
    /// </summary>
    [Fact]
    public void ByteBufferRoundTripsUtf8WithItsLength()
    {
        ByteBuffer writer = new ByteBuffer();
        writer.WriteString("{type:'登录'}");
        byte[] bytes = writer.ToBytes();
        Assert.Equal(bytes.Length - 2, bytes[0] | bytes[1] << 8);
        Assert.Equal("{type:'登录'}", new ByteBuffer(bytes).ReadString());
    }

    /// <summary>
    /// An empty array prints "[  ]". Setting index 5 on an empty array appends rather than pads.
    /// Add ignores its key, so the count is 2. ToString("") switches to the indented form, and
    /// removing a missing index returns null.
    /// </summary>
    [Fact]
    public void JsonArrayPrintsItsChildren()
    {
        JSONArray outer = new JSONArray();
        Assert.Equal("[  ]", outer.ToString());
        outer[5] = new JSONArray();
        outer.Add("ignored", new JSONArray());
        Assert.Equal(2, outer.Count);
        Assert.Equal("[ [  ], [  ] ]", outer.ToString());
        Assert.Equal("[ \n   [ \n   ], \n   [ \n   ]\n]", outer.ToString(""));
        Assert.Null(outer.Remove(7));
    }

    /// <summary>
    /// Judge only queues events: the login listener runs on the next OnTick, not during Judge. The
    /// video list reply needs no listener; it sets MainForm.valuechange and stores its data in
    /// VideoList.serverinfo.
    /// </summary>
    [Fact]
    public void ServerMessagesGoToTheirListeners()
    {
        Harness.Start();
        List<string> got = new List<string>();
        EventDispatcher.Instance().RegistEventListener("login", eb => got.Add("login"));
        DispatcherEventName.Judge("{\"type\":\"login\",\"state\":0}");
        DispatcherEventName.Judge("{\"type\":\"getVideoInfoList\",\"state\":0,\"data\":[{\"videoId\":\"1\",\"isLearn\":\"2\"}]}");
        Assert.Empty(got);
        EventDispatcher.Instance().OnTick();
        Assert.Equal(new[] { "login" }, got);
        Assert.True(MainForm.valuechange);
        Assert.Equal("2", VideoList.serverinfo.data[0].isLearn);
    }
}
