/*
 * Exercises, the question bank and the treasure box, from the home page.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Harness;

public class ExerciseTests
{
    /// <summary>
    /// Course area on the home page, the content list of the exercise view, and the question bank
    /// view.
    /// </summary>
    const string Study = Home + "StudyVideo/";
    const string Ex = "Canvas/FullScreen/DoExercise(Clone)/Scroll View/Viewport/Content/";
    const string Bank = "Canvas/FullScreen/OpenQuestionBank(Clone)/";

    [Fact]
    public void ExerciseShowsRightAndWrongThenThinkingTimeThenTheSecondStar()
    {
        // Arguments come in pairs of video id then stars. Every video from 1 to 6 has one star, so
        // star 2 is not yet earned.
        Player p = WithStars("13900000050", "1", "1", "2", "1", "3", "1", "4", "1", "5", "1", "6", "1");
        p.Execute("click " + Study + "Button_expand");
        // With only one star, expanding does not open the question bank.
        Assert.Null(GameObject.Find("OpenQuestionBank(Clone)"));
        p.Execute("click " + Study + "Button_exercise");
        p.Execute("wait 0.1");
        string choice = Ex + "Question_xuanze(Clone)";
        Assert.Equal("数轴的三要素不包括", Text(choice + "/Text"));
        // The suffix #4 names the fourth option clone, which is option D. Choosing it marks it as
        // right.
        Assert.Equal("D.箭头颜色", Text(choice + "/Content/Item_xuanze(Clone)#4/Text"));
        p.Execute("click " + choice + "/Content/Item_xuanze(Clone)#4");
        Assert.Equal("正确", Text(choice + "/Content/Item_xuanze(Clone)#4/Image/Text"));
        // A wrong choice on the second question marks it wrong, marks the first option right and
        // disables the other options.
        p.Execute("click " + choice + "#2/Content/Item_xuanze(Clone)#2");
        Assert.Equal("错误", Text(choice + "#2/Content/Item_xuanze(Clone)#2/Image/Text"));
        Assert.Equal("正确", Text(choice + "#2/Content/Item_xuanze(Clone)/Image/Text"));
        Assert.False(Player.Find(choice + "#2/Content/Item_xuanze(Clone)#3").GetComponent<Button>().interactable);

        string think = Ex + "Question_sikao(Clone)/";
        Assert.Equal("思考题", Text(think + "Text/ExerciseNumber/Text_type"));
        p.Execute("click " + think + "Button_start");
        // The timings are cumulative from Start. At 0.5 s the first line is still empty. At 1.5 s
        // it shows, while the second is still empty. At 7.7 s the third line shows. At 11.7 s the
        // answer is still hidden, and by 14.7 s it shows and the second star is set.
        p.Execute("wait 0.5");
        Assert.Equal("", Text(think + "Conrent_sk/Item_sikao(Clone)/Text"));
        p.Execute("wait 1");
        Assert.Equal("一个", Text(think + "Conrent_sk/Item_sikao(Clone)/Text"));
        Assert.Equal("", Text(think + "Conrent_sk/Item_sikao(Clone)#2/Text"));
        p.Execute("wait 6.2");
        Assert.Equal("三个", Text(think + "Conrent_sk/Item_sikao(Clone)#3/Text"));
        Assert.False(Star(2));
        p.Execute("wait 4");
        Assert.False(Active(think + "Conrent_sk/Answer_sikao(Clone)"));
        p.Execute("wait 3");
        Assert.Equal("2和-2两个点到原点的距离都是2。", Text(think + "Conrent_sk/Answer_sikao(Clone)/Scroll View/Viewport/Text_Content"));
        Assert.True(Star(2));
        // The server must also have stored two stars for video 1.
        Assert.True(WaitFor(() => Saved("1", 2)));
        p.Execute("back");
        p.Execute("wait 0.1");
        Assert.Null(GameObject.Find("DoExercise(Clone)"));
    }

    [Fact]
    public void VideoAnswerButtonOpensTheExerciseWhoseAnswersCount()
    {
        // Same one-star setup as the first test, but the exercise is entered from the answer
        // button of the video page.
        Player p = WithStars("13900000051", "1", "1", "2", "1", "3", "1", "4", "1", "5", "1", "6", "1");
        p.Execute("click " + Study + "VideoImage/btn_openVideo");
        p.Execute("wait 0.5");
        p.Execute("click Canvas/FullScreen/OpenVideo1/Scroll View/Content/Image/answer");
        p.Execute("wait 0.1");
        p.Execute("click " + Ex + "Question_sikao(Clone)/Button_start");
        // ShowAnswer reveals the answer without the timed wait. Answering both choice questions
        // with their first options still earns star 2.
        p.Execute("click " + Ex + "Question_sikao(Clone)/ShowAnswer");
        Assert.True(Active(Ex + "Question_sikao(Clone)/Conrent_sk/Answer_sikao(Clone)"));
        p.Execute("click " + Ex + "Question_xuanze(Clone)/Content/Item_xuanze(Clone)");
        p.Execute("click " + Ex + "Question_xuanze(Clone)#2/Content/Item_xuanze(Clone)");
        Assert.True(Star(2));
    }

    [Fact]
    public void QuestionBankFollowsTheAnswerToTheThirdStar()
    {
        // Video 1 has two stars and the rest have three, so expanding opens the question bank for
        // video 1.
        Player p = WithStars("13900000052", "1", "2", "2", "3", "3", "3", "4", "3", "5", "3", "6", "3");
        p.Execute("click " + Study + "Button_expand");
        string content = Bank + "Scroll View/Viewport/Content/";
        Assert.Equal("数轴是规定了原点、正方向和单位长度的直线。", Text(content + "T_Text(Clone)"));
        p.Execute("click " + Bank + "Button_next");
        // Each Button_next appends the next item: a text, then a 320 by 180 image, then a choice
        // question.
        Assert.Equal(new Vector2(320, 180), Player.Find(content + "T_Image(Clone)").GetComponent<RectTransform>().sizeDelta);
        p.Execute("click " + Bank + "Button_next");
        Assert.Equal("数轴上原点表示的数是", Text(content + "item_oqb_xuanze(Clone)/Text"));
        p.Execute("click " + Bank + "Button_next");
        // Moving on before choosing gives the choose-an-answer tip.
        Assert.True(Tip("请选择答案"));
        p.Execute("click " + content + "item_oqb_xuanze(Clone)/option(Clone)#2/toggle_option");
        p.Execute("click " + content + "item_oqb_xuanze(Clone)/Button");
        p.Execute("click " + Bank + "Button_next");
        // Later items of the same kind appear as clones #2 and #3.
        Assert.Equal("再想一想：原点左边是负数，右边是正数。", Text(content + "T_Text(Clone)#2"));
        p.Execute("click " + Bank + "Button_next");
        Assert.Equal("回答正确，原点表示0。", Text(content + "T_Text(Clone)#3"));
        Assert.False(Star(3));
        // The final next hides the button and awards star 3. The star is saved on the server, and
        // the treasure box button appears.
        p.Execute("click " + Bank + "Button_next");
        Assert.False(Active(Bank + "Button_next"));
        Assert.True(Star(3));
        Assert.True(WaitFor(() => Saved("1", 3)));
        Assert.True(Active(Study + "VideoImage/btn_essence"));
    }

    [Fact]
    public void AVideoWithoutALessonHasNoQuestionBank()
    {
        // Only video 4 has fewer than three stars. The home page shows the "整式" course, and it has
        // no question bank.
        Player p = WithStars("13900000053", "1", "3", "2", "3", "3", "3", "4", "2", "5", "3", "6", "3");
        Assert.Equal("整式", Text(Study + "text_Title"));
        p.Execute("click " + Study + "Button_expand");
        Assert.True(Tip("没有相关题库"));
        p.Execute("wait 0.1");
        Assert.Null(GameObject.Find("OpenQuestionBank(Clone)"));
    }

    [Fact]
    public void TreasureBoxShowsItsPictureAndCloses()
    {
        // The picture loads after the box opens, so its texture is awaited. Its name "b1"
        // identifies the image.
        Player p = WithStars("13900000054", "1", "3", "2", "3", "3", "3", "4", "3", "5", "3", "6", "3");
        p.Execute("click " + Study + "VideoImage/btn_essence");
        const string box = "Canvas/FullScreen/BaoZang(Clone)/Bg/";
        Assert.True(WaitFor(() => Player.Find(box + "ScrollView/Content/Image").GetComponent<RawImage>().texture != null));
        Assert.Equal("b1", Player.Find(box + "ScrollView/Content/Image").GetComponent<RawImage>().texture.name);
        p.Execute("click " + box + "Button");
        p.Execute("wait 0.1");
        Assert.Null(GameObject.Find("BaoZang(Clone)"));
        // Closing the box leaves no open form in Main.formList.
        Assert.Empty(Main.formList);
    }
}
