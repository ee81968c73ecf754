/*
 * Playing videos from the material and home pages through the MediaPlayer stand-in.
 */
using RenderHeads.Media.AVProVideo;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Harness;

public class VideoTests
{
    /// <summary>
    /// Paths of the material player, its movie controls and the first material list item; Item has
    /// no trailing slash because child paths start with "/".
    /// </summary>
    const string Open = "Canvas/FullScreen/OpenVideo/";
    const string Movie = Open + "Scroll View/Content/Movie/";
    const string Item = "Canvas/MainPanel/Main/Content/sucai/Scroll View/Viewport/Content/ChapterItem(Clone)/content/VideoListItem(Clone)";

    /// <summary>
    /// Gets the MediaPlayer on a screen; the trailing slash is trimmed so the path names the screen
    /// object itself.
    /// </summary>
    static MediaPlayer Media(string screen) { return Player.Find(screen.TrimEnd('/')).GetComponent<MediaPlayer>(); }

    /// <summary>
    /// The first material video loads its URL from the server's HTTP port without playing, and the
    /// material page is hidden. Play, pause, full screen and its back button each switch the
    /// matching controls. Picking another lesson loads 102.mp4, and back closes the player and
    /// brings the material page back.
    /// </summary>
    [Fact]
    public void MaterialVideoPlaysPausesGoesFullScreenAndExits()
    {
        Player p = LoggedIn("13900000040");
        p.Execute("click " + Item + "/Image/play");
        Assert.True(WaitFor(() => Media(Open).Control.CanPlay()));
        Assert.Equal("http://127.0.0.1:" + Server.HttpPort + "/video/101.mp4", Media(Open).m_VideoPath);
        Assert.False(Media(Open).Control.IsPlaying());
        Assert.False(Active("Canvas/MainPanel/Main/Content/sucai"));
        p.Execute("click " + Movie + "play");
        p.Execute("wait 2");
        Assert.True(Media(Open).Control.IsPlaying());
        p.Execute("click " + Movie + "move_down/pause");
        p.Execute("wait 1");
        Assert.False(Media(Open).Control.IsPlaying());
        Assert.True(Active(Movie + "move_down/play"));
        p.Execute("click " + Movie + "move_up/full");
        Assert.True(Active(Open + "Scroll View/fullsceen"));
        p.Execute("click " + Open + "Scroll View/fullsceen/move_up/back");
        Assert.False(Active(Open + "Scroll View/fullsceen"));
        Assert.Equal("乘法精讲", Text(Open + "Scroll View/Content/Content_lessons/OtherVideo(Clone)#2/Text"));
        p.Execute("click " + Open + "Scroll View/Content/Content_lessons/OtherVideo(Clone)");
        Assert.Equal("加法素材", Text(Open + "Scroll View/Content/Image_intro/title"));
        Assert.True(WaitFor(() => Media(Open).m_VideoPath.EndsWith("/102.mp4")));
        p.Execute("back");
        p.Execute("wait 0.1");
        Assert.False(Active(Open.TrimEnd('/')));
        Assert.True(Active("Canvas/MainPanel/Main/Content/sucai"));
    }

    /// <summary>
    /// The course video plays at once, with its answer button disabled. After 21 seconds the button
    /// is enabled, one star is saved for course 1 and shown, and home marks the video finished. Ten
    /// seconds later the play button is back, and replaying starts from the beginning: about one
    /// second in, the current time must be between 500 and 1100 ms.
    /// </summary>
    [Fact]
    public void CourseVideoNearItsEndEarnsTheFirstStar()
    {
        Player p = LoggedIn("13900000041");
        string home = Home + "StudyVideo/";
        Assert.Equal("认识数轴", Text(home + "text_Title"));
        p.Execute("click " + home + "VideoImage/btn_openVideo");
        const string course = "Canvas/FullScreen/OpenVideo1/";
        Assert.True(WaitFor(() => Media(course).Control.IsPlaying()));
        Assert.False(Player.Find(course + "Scroll View/Content/Image/answer").GetComponent<UnityEngine.UI.Button>().interactable);
        p.Execute("wait 21");
        Assert.True(Player.Find(course + "Scroll View/Content/Image/answer").GetComponent<UnityEngine.UI.Button>().interactable);
        Assert.True(WaitFor(() => Saved("1", 1)));
        Assert.True(Star(1));
        Assert.True(Active(home + "VideoImage/isFinish"));
        p.Execute("wait 10");
        Assert.True(Active(course + "Scroll View/Content/Movie/play"));
        p.Execute("click " + course + "Scroll View/Content/Movie/play");
        p.Execute("wait 1");
        Assert.True(Media(course).Control.IsPlaying());
        Assert.InRange(Media(course).Control.GetCurrentTimeMs(), 500, 1100);
    }

    /// <summary>
    /// Showing an ID the server has no URL for gives the "video does not exist" tip and leaves the
    /// play button up. A getPlayUrl reply with empty data gives the "not found, retry" tip.
    /// </summary>
    [Fact]
    public void RefusedOrMissingUrlsShowTheirTips()
    {
        Player p = LoggedIn("13900000042");
        VideoManager vm = Player.Find("Canvas/FullScreen").transform.Find("OpenVideo").GetComponent<VideoManager>();
        vm.gameObject.SetActive(true);
        vm.Show(new VideoInfo { ID = "999", Name = "无", Chapter = "9" });
        Assert.True(WaitFor(() => Tip("视频不存在")));
        Assert.True(Active(Movie + "play"));
        DispatcherEventName.Judge("{\"type\":\"getPlayUrl\",\"state\":0,\"data\":[]}");
        Assert.True(WaitFor(() => Tip("未找到相应视频,请重试")));
    }
}
