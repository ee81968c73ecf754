/*
 * Start, phone logins, switching pages, the agreement, the back key and server messages, typed
 * at the app as the player does.
 */
using UnityEngine;
using Xunit;
using static Harness;

public class LoginTests
{
    /// <summary>
    /// Runs the app twice. The first run must show the update form with its version-check text.
    /// Once that form is gone, the login page must be up and the main panel hidden. After
    /// registering and logging in, the second run (fresh: false) is expected to skip the login page
    /// entirely.
    /// </summary>
    [Fact]
    public void StartChecksUpdateThenShowsLoginOrTheSavedLogin()
    {
        Player p = Start();
        Assert.True(WaitFor(() => GameObject.Find("UpdateForm(Clone)") != null));
        Assert.StartsWith("检测版本信息", Text("Canvas/UpdateForm(Clone)/loadinfo"));
        Assert.True(WaitFor(() => GameObject.Find("UpdateForm(Clone)") == null));
        Assert.True(Active("Canvas/panel_start") && !Active("Canvas/MainPanel"));
        Register(p, "13900000001", "pw1");
        Login(p, "13900000001", "pw1");
        Assert.True(WaitFor(() => Active("Canvas/MainPanel")));

        // Because fresh is false, the login made above must carry over into this run. The update
        // form then reports the latest version, and the home page opens on the first course title
        // without any typing.
        Start(fresh: false);
        Assert.True(WaitFor(() => Active("Canvas/UpdateForm(Clone)") && Text("Canvas/UpdateForm(Clone)/loadinfo") == "当前为最新版本"));
        Assert.True(WaitFor(() => Active("Canvas/MainPanel") && !Active("Canvas/panel_start")));
        Assert.True(WaitFor(() => Text("Canvas/MainPanel/Main/Content/zhuye/Content/StudyVideo/text_Title") == "认识数轴"));
    }

    /// <summary>
    /// The empty phone and empty password cases are both caught before a login is sent; their
    /// messages are checked in the log rather than as tips. A wrong password then gets the server's
    /// refusal, and the main panel stays hidden.
    /// </summary>
    [Fact]
    public void PasswordLoginChecksFieldsAndShowsTheServersRefusal()
    {
        Player p = AtLogin();
        p.Execute("click " + Pwd + "Button_Login");
        Assert.True(Logged("请输入账号"));
        p.Execute("type " + Pwd + "InputField_phone 13900000002");
        p.Execute("click " + Pwd + "Button_Login");
        Assert.True(Logged("请输入密码"));
        Register(p, "13900000002", "right");
        Login(p, "13900000002", "wrong");
        Assert.True(WaitFor(() => Tip("账号或密码错误")));
        Assert.False(Active("Canvas/MainPanel"));
        // A login reply with state 2 is dispatched straight through the event dispatcher, not
        // through the server. The tip must show this reply's msg field, so any refusal text the
        // server sends reaches the player as is.
        EventDispatcher.Instance().DispatchEvent(DispatcherEventName.LOGIN, "{\"type\":\"login\",\"state\":2,\"msg\":\"帐号被冻结\",\"data\":[]}");
        Assert.True(WaitFor(() => Tip("帐号被冻结")));
        Login(p, "13900000002", "right");
        Assert.True(WaitFor(() => Active("Canvas/MainPanel")));
        Assert.True(Active("Canvas/MainPanel/Bottom/zhuye/On"));
        // Besides the home tab being on, exactly one user info panel must be open. Assert.Single
        // fails if a second GetUserInfo was added under FullScreen.
        Assert.True(Active("Canvas/FullScreen/UserInfoPanel(Clone)"));
        Assert.Single(GameObject.Find("FullScreen").GetComponentsInChildren<GetUserInfo>());
        // The video list request for this user must be sent exactly once. After a half-second
        // wait, its first and last positions in the server text must be equal, so a repeated
        // request would fail the test.
        string list = "'getVideoInfoList','data':{ 'userId':'" + Cache.userData.data[0].userId + "'}";
        Assert.True(WaitFor(() => ServerText().Contains(list)));
        p.Execute("wait 0.5");
        Assert.Equal(ServerText().IndexOf(list), ServerText().LastIndexOf(list));
    }

    /// <summary>
    /// SMS login rejects an empty phone and a ten-digit one. For a valid number it sends a code,
    /// disables the get button and counts down on it. The received code then logs in.
    /// </summary>
    [Fact]
    public void SmsLoginChecksTheNumberCountsDownAndLogsIn()
    {
        Player p = AtLogin();
        p.Execute("click " + Sms + "InputField_code/Button_Get");
        Assert.True(Tip("请输入手机号"));
        p.Execute("type " + Sms + "InputField_phone 1390000000");
        // A condition that never holds makes WaitFor a plain 1.2 second pause between the two
        // tips.
        WaitFor(() => false, 1.2f);
        p.Execute("click " + Sms + "InputField_code/Button_Get");
        Assert.True(Tip("手机号码有误"));
        p.Execute("type " + Sms + "InputField_phone 13900000003");
        WaitFor(() => false, 1.2f);
        string code = NewCode(p, Sms + "InputField_code/Button_Get", "13900000003");
        Assert.True(WaitFor(() => Tip("验证码已发至您手机")));
        Assert.False(Player.Find(Sms + "InputField_code/Button_Get").GetComponent<UnityEngine.UI.Button>().interactable);
        p.Execute("wait 2");
        // Two seconds into the countdown the label must read 50s to 59s, for example 58s if it
        // starts at 60.
        Assert.Matches("^5[0-9]s$", Text(Sms + "InputField_code/Button_Get/Text"));
        p.Execute("type " + Sms + "InputField_code " + code);
        p.Execute("click " + Sms + "Button_Login");
        Assert.True(WaitFor(() => Active("Canvas/MainPanel")));
        // After login, the static code controller's label must be back to its idle text, not a
        // leftover countdown.
        Assert.Equal("获取", LoginContorller.instance_code.textTime.text);
    }

    /// <summary>
    /// Each page's change button slides to the other page and carries the typed phone number over,
    /// in both directions.
    /// </summary>
    [Fact]
    public void ChangeSlidesToTheOtherPageWithThePhoneNumber()
    {
        Player p = AtLogin();
        p.Execute("type " + Pwd + "InputField_phone 13900000004");
        p.Execute("click " + Pwd + "Button_change");
        p.Execute("wait 0.6");
        // On the login ScrollRect, position 1 is the right-hand SMS page and 0 the left-hand
        // password page. The 0.6 second wait covers the slide.
        Assert.Equal(1f, Player.Find("Canvas/panel_start").GetComponent<UnityEngine.UI.ScrollRect>().horizontalNormalizedPosition);
        Assert.Equal("13900000004", Player.Find(Sms + "InputField_phone").GetComponent<UnityEngine.UI.InputField>().text);
        p.Execute("type " + Sms + "InputField_phone 13900000005");
        p.Execute("click " + Sms + "Button_change");
        p.Execute("wait 0.6");
        Assert.Equal(0f, Player.Find("Canvas/panel_start").GetComponent<UnityEngine.UI.ScrollRect>().horizontalNormalizedPosition);
        Assert.Equal("13900000005", Player.Find(Pwd + "InputField_phone").GetComponent<UnityEngine.UI.InputField>().text);
    }

    /// <summary>
    /// The agreement link opens a LogInAgreement clone with its text, and that clone's button
    /// closes it again.
    /// </summary>
    [Fact]
    public void AgreementOpensAndCloses()
    {
        Player p = AtLogin();
        p.Execute("click " + Pwd + "TextBtn");
        Assert.True(Active(Pwd + "LogInAgreement(Clone)/Text"));
        p.Execute("click " + Pwd + "LogInAgreement(Clone)/Button");
        p.Execute("wait 0.1");
        Assert.False(Active(Pwd + "LogInAgreement(Clone)"));
    }

    /// <summary>
    /// Two forms are stacked. The first back press closes only the top one ("second") and runs its
    /// cancel callback, leaving one entry in Main.formList. The second press closes "first",
    /// empties the list and leaves no Dialog clone.
    /// </summary>
    [Fact]
    public void BackKeyClosesTheTopForm()
    {
        Player p = AtLogin();
        Dialog.Message("first");
        bool cancelled = false;
        Dialog.Choose("second", null, () => cancelled = true);
        p.Execute("back");
        p.Execute("wait 0.1");
        Assert.True(cancelled);
        Assert.Single(Main.formList);
        p.Execute("back");
        p.Execute("wait 0.1");
        Assert.Empty(Main.formList);
        Assert.Null(GameObject.Find("Dialog(Clone)"));
    }

    /// <summary>
    /// A listener registered under UnknowEvent must receive the raw reply to a completeUser
    /// request, type field included. This shows that replies of that type reach the fallback event.
    /// </summary>
    [Fact]
    public void UnknownServerMessagesGoToUnknowEvent()
    {
        AtLogin();
        string got = null;
        EventDispatcher.Instance().RegistEventListener(ServerEventName.UnknowEvent.ToString(), eb => got = eb.eventValue.ToString());
        ServerEvent.CompleteUser("0");
        Assert.True(WaitFor(() => got != null));
        Assert.Contains("\"type\":\"completeUser\"", got);
    }
}
