/*
 * The main panel's tabs, home page, material page, practice page and settings.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Harness;

public class MainPanelTests
{
    /// <summary>
    /// Path prefixes for the bottom tab bar, the material page's chapter list and the practice
    /// page. The tests append child names to them.
    /// </summary>
    const string Bottom = "Canvas/MainPanel/Bottom/";
    const string Material = "Canvas/MainPanel/Main/Content/sucai/Scroll View/Viewport/Content/";
    const string Practice = "Canvas/MainPanel/Main/Content/lianxi/";

    /// <summary>
    /// Reads the main ScrollRect's horizontal position. The tab test below fixes the mapping: 0 is
    /// the material page, 0.5 the home page and 1 the practice page.
    /// </summary>
    static float Page() { return Player.Find("Canvas/MainPanel/Main").GetComponent<ScrollRect>().horizontalNormalizedPosition; }

    /// <summary>
    /// The view starts on home at 0.5. Each tab click, followed by a 0.6 second wait for the slide,
    /// must land on that tab's position.
    /// </summary>
    [Fact]
    public void BottomTabsSlideTheMainView()
    {
        Player p = LoggedIn("13900000030");
        Assert.Equal(0.5f, Page());
        p.Execute("click " + Bottom + "sucai");
        p.Execute("wait 0.6");
        Assert.Equal(0f, Page());
        // Only the pressed tab shows its On marker; the home tab's marker goes off.
        Assert.True(Active(Bottom + "sucai/On") && !Active(Bottom + "zhuye/On"));
        p.Execute("click " + Bottom + "lianxi");
        p.Execute("wait 0.6");
        Assert.Equal(1f, Page());
        p.Execute("click " + Bottom + "zhuye");
        p.Execute("wait 0.6");
        Assert.Equal(0.5f, Page());
    }

    [Fact]
    public void HomeNumbersCoursesShowsServerStarsAndTheChosenCourse()
    {
        Player p = WithStars("13900000031", "1", "1", "2", "3");
        // There must be one course button per distinct video ID, so videos that share an ID do not
        // add extra buttons.
        Assert.Equal(VideoList.datalist.Select(v => v.ID).Distinct().Count(), VideoListItem.list.Count);
        string b = Home + "Courses/Content/Courses_Button(Clone)";
        // Buttons are labelled with Chinese numerals. The first clone is addressed by its bare
        // name and later clones with the same name by #n, so #6 must read 六.
        Assert.Equal("一", Text(b + "/Text"));
        Assert.Equal("六", Text(b + "#6/Text"));
        // Course two shows all three stars, while course four lacks its centre star. This ties
        // each star row to the values given to WithStars.
        Assert.True(Active(b + "#2/Stars/Star_left") && Active(b + "#2/Stars/Star_right") && Active(b + "#2/Stars/Star_centre"));
        Assert.False(Active(b + "#4/Stars/Star_centre"));
        // the course with the fewest stars is chosen first
        Assert.Equal("有理数的乘法", Text(Home + "StudyVideo/text_Title"));
        // Choosing course two switches the study panel to its title and its three-star state. Both
        // the essence button and the expand button's finished mark are shown.
        p.Execute("click " + b + "#2");
        p.Execute("wait 0.3");
        Assert.Equal("有理数的加法", Text(Home + "StudyVideo/text_Title"));
        Assert.True(Star(3));
        Assert.True(Active(Home + "StudyVideo/VideoImage/btn_essence") && Active(Home + "StudyVideo/Button_expand/isFinish"));
        // Going back to course one, which has one star, must make the exercise button flash but
        // not the expand button, and hide the essence button.
        p.Execute("click " + b);
        p.Execute("wait 0.3");
        Assert.True(Star(1));
        Assert.False(Star(2));
        Assert.True(Active(Home + "StudyVideo/Button_exercise/flash") && !Active(Home + "StudyVideo/Button_expand/flash"));
        Assert.False(Active(Home + "StudyVideo/VideoImage/btn_essence"));
        // The settings page returns to login, where a different new user logs in. The star rows
        // must be rebuilt for that user, so course two's centre star, lit for the first user, is
        // off a second later.
        p.Execute("click " + Practice + "Button_menu");
        p.Execute("click " + Practice + "Menus/Button_set");
        p.Execute("wait 0.1");
        p.Execute("click Canvas/FullScreen/Set(Clone)/bg/Button_returnLogin");
        Register(p, "13900000037", "pw");
        Login(p, "13900000037", "pw");
        Assert.True(WaitFor(() => Active(b + "#2/Stars")));
        p.Execute("wait 1");
        Assert.False(Active(b + "#2/Stars/Star_centre"));
    }

    /// <summary>
    /// JudgeStars reads the private videoInfo field, which is set here by reflection. With stars at
    /// 1, only 2 passes: a course can neither repeat its current star nor skip to 3.
    /// </summary>
    [Fact]
    public void StarLadderMovesOneStarAtATime()
    {
        StudyVideoSchedule view = new GameObject().AddComponent<StudyVideoSchedule>();
        typeof(StudyVideoSchedule).GetField("videoInfo", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(view, new VideoInfo { stars = 1 });
        Assert.True(view.JudgeStars(2));
        Assert.False(view.JudgeStars(1));
        Assert.False(view.JudgeStars(3));
    }

    /// <summary>
    /// Dragging the home content down 300 units opens the directory, whose entries read as numeral
    /// plus course name. Picking the third entry closes the directory, selects that course and puts
    /// the content back at the origin. An upward drag of 100 leaves the directory closed.
    /// </summary>
    [Fact]
    public void PullingTheHomePageDownShowsTheDirectory()
    {
        Player p = LoggedIn("13900000032");
        p.Execute("drag Canvas/MainPanel/Main/Content/zhuye 0 -300");
        Assert.True(Active("Canvas/MainPanel/Main/Content/zhuye/Directory"));
        Assert.Equal("三 有理数的乘法", Text("Canvas/MainPanel/Main/Content/zhuye/Directory/Content/OtherVideo(Clone)#3/Text"));
        p.Execute("click Canvas/MainPanel/Main/Content/zhuye/Directory/Content/OtherVideo(Clone)#3");
        p.Execute("wait 1");
        Assert.False(Active("Canvas/MainPanel/Main/Content/zhuye/Directory"));
        Assert.Equal("有理数的乘法", Text(Home + "StudyVideo/text_Title"));
        // Vector3.ToString prints one decimal, so this comparison fails for any offset of about
        // 0.05 or more on an axis.
        Assert.Equal("(0.0, 0.0, 0.0)", Player.Find("Canvas/MainPanel/Main/Content/zhuye/Content").transform.localPosition.ToString());
        p.Execute("drag Canvas/MainPanel/Main/Content/zhuye 0 100");
        Assert.False(Active("Canvas/MainPanel/Main/Content/zhuye/Directory"));
    }

    /// <summary>
    /// The first chapter's items show a free tag and a play time. Item three costs 6, and playing
    /// it asks to buy first. Cancel opens no player. OK marks the item bought and opens it, and a
    /// later play goes straight in without asking again.
    /// </summary>
    [Fact]
    public void MaterialPageListsChaptersPricesAndAsksBeforeAPaidVideo()
    {
        Player p = LoggedIn("13900000033");
        Assert.Equal("有理数", Text(Material + "ChapterItem(Clone)/title/Text"));
        string item = Material + "ChapterItem(Clone)/content/VideoListItem(Clone)";
        Assert.Equal("免费", Text(item + "/Image/cost"));
        Assert.Equal("00:30", Text(item + "/Image/play/time"));
        Assert.Equal("￥6.00", Text(item + "#3/Image/cost"));
        p.Execute("click " + item + "#3/Image/play");
        Assert.Equal("是否购买视频?\n价格：6", Text("Canvas/Dialog(Clone)/content/Text"));
        p.Execute("click Canvas/Dialog(Clone)/content/cancel");
        p.Execute("wait 0.1");
        Assert.False(Active("Canvas/FullScreen/OpenVideo"));
        p.Execute("click " + item + "#3/Image/play");
        p.Execute("click Canvas/Dialog(Clone)/content/ok");
        // The bought item is looked up by info.ID in the static VideoListItem.list, so the check
        // holds wherever that item sits in the chapter.
        Assert.Equal("已购买", VideoListItem.list.Find(i => i.info.ID == "103").transform.Find("Image/cost").GetComponent<Text>().text);
        Assert.True(Active("Canvas/FullScreen/OpenVideo"));
        Assert.Equal("乘法精讲", Text("Canvas/FullScreen/OpenVideo/Scroll View/Content/Image_intro/title"));
        p.Execute("back");
        p.Execute("wait 0.1");
        p.Execute("click " + item + "#3/Image/play");
        Assert.False(Active("Canvas/Dialog(Clone)"));
        Assert.True(Active("Canvas/FullScreen/OpenVideo"));
    }

    /// <summary>
    /// Picking a subject swaps the subject list for the course list. The first return goes back to
    /// the subjects and stays in the main panel. The second return leaves for the login page, and
    /// after logging in again the practice page starts at the subject list.
    /// </summary>
    [Fact]
    public void PracticePageSubjectOpensCoursesAndReturnStepsBackToLogin()
    {
        Player p = LoggedIn("13900000034");
        p.Execute("click " + Practice + "Scroll View_Subjects/Content/物理");
        Assert.True(Active(Practice + "Scroll View_course") && !Active(Practice + "Scroll View_Subjects"));
        p.Execute("click " + Practice + "Button_return");
        Assert.True(Active(Practice + "Scroll View_Subjects") && !Active("Canvas/panel_start"));
        p.Execute("click " + Practice + "Button_return");
        Assert.False(Active("Canvas/MainPanel"));
        Assert.True(Active("Canvas/panel_start"));
        Login(p, "13900000034", "pw");
        Assert.True(WaitFor(() => Active("Canvas/MainPanel")));
        Assert.True(Active(Practice + "Scroll View_Subjects"));
    }

    /// <summary>
    /// The menu button toggles the settings button's visibility. The lower floor's start button
    /// hides that floor after the 0.6 second wait. Tapping the movie background brings both floors
    /// back, with the upper one fully filled.
    /// </summary>
    [Fact]
    public void MenuShowsItsButtonsAndMovieFloorsOpenAndClose()
    {
        Player p = LoggedIn("13900000035");
        Assert.False(Active(Practice + "Menus/Button_set"));
        p.Execute("click " + Practice + "Button_menu");
        Assert.True(Active(Practice + "Menus/Button_set"));
        p.Execute("click " + Practice + "Button_menu");
        Assert.False(Active(Practice + "Menus/Button_set"));
        p.Execute("click " + Practice + "Movie_Bg/RawImage/Floor_below/Button_start");
        p.Execute("wait 0.6");
        Assert.False(Active(Practice + "Movie_Bg/RawImage/Floor_below"));
        p.Execute("click " + Practice + "Movie_Bg");
        p.Execute("wait 0.6");
        Assert.True(Active(Practice + "Movie_Bg/RawImage/Floor_below") && Active(Practice + "Movie_Bg/RawImage/Floor_above"));
        Assert.Equal(1f, Player.Find(Practice + "Movie_Bg/RawImage/Floor_above").GetComponent<Image>().fillAmount);
    }

    /// <summary>
    /// The update button opens the update form. Pressing it again while the form is up must not add
    /// a second CheckUpdate. Back closes the settings form. Returning to login, followed by a
    /// restart, must stay on the login page, so the saved login is dropped.
    /// </summary>
    [Fact]
    public void SettingsCheckUpdateBackAndReturnToLogin()
    {
        Player p = LoggedIn("13900000036");
        p.Execute("click " + Practice + "Button_menu");
        p.Execute("click " + Practice + "Menus/Button_set");
        p.Execute("wait 0.1");
        const string set = "Canvas/FullScreen/Set(Clone)/bg/";
        p.Execute("click " + set + "Button_update");
        Assert.True(Active("Canvas/UpdateForm(Clone)"));
        p.Execute("click " + set + "Button_update");
        // Assert.Single counts CheckUpdate components under the whole Canvas, so a duplicate
        // anywhere there fails.
        Assert.Single(Player.Find("Canvas").GetComponentsInChildren<CheckUpdate>());
        Assert.True(WaitFor(() => !Active("Canvas/UpdateForm(Clone)")));
        p.Execute("back");
        p.Execute("wait 0.1");
        // TrimEnd drops the trailing slash so that the path names the Set(Clone) object itself.
        Assert.False(Active(set.TrimEnd('/')));
        p.Execute("click " + Practice + "Button_menu");
        p.Execute("click " + Practice + "Menus/Button_set");
        p.Execute("wait 0.1");
        p.Execute("click " + set + "Button_returnLogin");
        p.Execute("wait 0.1");
        Assert.True(Active("Canvas/panel_start") && !Active("Canvas/MainPanel"));
        Start(fresh: false);
        Assert.True(WaitFor(() => GameObject.Find("UpdateForm(Clone)") != null) && WaitFor(() => GameObject.Find("UpdateForm(Clone)") == null));
        Assert.True(Active("Canvas/panel_start") && !Active("Canvas/MainPanel"));
    }
}
