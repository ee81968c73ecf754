/*
 * Register, forgotten password, QQ and WeChat, the profile and GPS.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Harness;

public class AccountTests
{
    /// <summary>
    /// Path prefix of the profile panel that opens after login. City is the location picker inside
    /// that panel.
    /// </summary>
    const string Info = "Canvas/FullScreen/UserInfoPanel(Clone)/";
    const string City = Info + "GetLocation/";

    [Fact]
    public void RegisteredAccountLogsIn()
    {
        Player p = AtLogin();
        // Success is checked twice: first by the tip text, then by the main panel appearing after
        // a login with the same password.
        Register(p, "13900000020", "first");
        Assert.True(Tip("注册成功"));
        Login(p, "13900000020", "first");
        Assert.True(WaitFor(() => Active("Canvas/MainPanel")));
    }

    [Fact]
    public void RegisterRefusesAWrongCodeAndATakenNumber()
    {
        Player p = AtLogin();
        // Registering this number first means the attempt below can reach the taken-number
        // refusal.
        Register(p, "13900000021", "pw");
        // The register view is driven by hand here because Register waits for the view to close,
        // and this view has to stay open.
        p.Execute("click " + Pwd + "Button_register");
        p.Execute("wait 0.1");
        string view = Pwd + "register(Clone)/";
        p.Execute("type " + view + "InputField_phone 13900000021");
        p.Execute("type " + view + "InputField_password pw");
        // No code has been typed, so the missing-code tip is checked at once with no wait.
        p.Execute("click " + view + "Button_ok");
        Assert.True(Tip("请输入验证码"));
        // "0000" is expected not to match the code the server sent, so the server's refusal is
        // awaited.
        p.Execute("type " + view + "InputField_code 0000");
        p.Execute("click " + view + "Button_ok");
        Assert.True(WaitFor(() => Tip("验证码错误")));
        // A freshly requested code passes the code check, which leaves the taken number as the
        // only refusal.
        p.Execute("type " + view + "InputField_code " + NewCode(p, view + "InputField_code/Button_Get", "13900000021"));
        p.Execute("click " + view + "Button_ok");
        Assert.True(WaitFor(() => Tip("该手机号已注册")));
        // After the refusal the view is still open and can still be used.
        Assert.True(Active(view + "Button_ok"));
    }

    [Fact]
    public void ForgottenPasswordIsReplaced()
    {
        Player p = AtLogin();
        Register(p, "13900000022", "old");
        p.Execute("click " + Pwd + "Button_forget");
        p.Execute("wait 0.1");
        string view = Pwd + "forget(Clone)/";
        p.Execute("type " + view + "InputField_phone 13900000022");
        p.Execute("type " + view + "InputField_code " + NewCode(p, view + "InputField_code/Button_Get", "13900000022"));
        p.Execute("type " + view + "InputField_password new");
        p.Execute("click " + view + "Button_ok");
        Assert.True(WaitFor(() => Tip("密码修改成功") && !Active(Pwd + "forget(Clone)")));
        // The old password now fails and only the new one opens the main panel.
        Login(p, "13900000022", "old");
        Assert.True(WaitFor(() => Tip("账号或密码错误")));
        Login(p, "13900000022", "new");
        Assert.True(WaitFor(() => Active("Canvas/MainPanel")));
    }

    [Fact]
    public void QqLoginAsksJavaThenUsesTheIdAndLaterTheSavedId()
    {
        Player p = AtLogin();
        p.Execute("click " + Pwd + "QQ");
        // Debug log lines show that the click called the Java side. The send below delivers
        // Login_QQ_id with the id QQ123 to Login_password, as the Java side's answer would.
        Assert.True(Logged("Login_QQ()"));
        p.Execute("send Login_password Login_QQ_id QQ123");
        Assert.True(WaitFor(() => Active("Canvas/MainPanel")));
        Assert.Equal("QQ", TestThisLocality.Get(TestThisLocality.loginType));

        // AtLogin starts fresh and wipes saved data, so the saved id is written again before the
        // click. With it set, the click logs in without asking Java.
        p = AtLogin();
        PlayerPrefs.SetString("qq_openid", "QQ123");
        p.Execute("click " + Pwd + "QQ");
        Assert.True(WaitFor(() => Active("Canvas/MainPanel")));
        Assert.Equal("2", Cache.userData.data[0].accountType);
    }

    [Fact]
    public void WeChatLoginAsksForACodeThenKeepsTheOpenid()
    {
        Player p = AtLogin();
        p.Execute("click " + Pwd + "WeChat");
        Assert.True(Logged("OnWXLogin()"));
        // The code WX9 is answered as if from the Java side. The login must leave a non-empty
        // openid in PlayerPrefs.
        p.Execute("send Login_password Login_GetWeiXinCode WX9");
        Assert.True(WaitFor(() => Active("Canvas/MainPanel")));
        string openid = PlayerPrefs.GetString("weixin_openId");
        Assert.NotEqual(string.Empty, openid);

        p = AtLogin();
        PlayerPrefs.SetString("weixin_openId", openid);
        p.Execute("click " + Pwd + "WeChat");
        Assert.True(WaitFor(() => Active("Canvas/MainPanel")));

        // An openid the server does not know falls back to asking Java for a code again. Start
        // clears the log, so only this run's lines count.
        p = AtLogin();
        PlayerPrefs.SetString("weixin_openId", "unknown");
        p.Execute("click " + Pwd + "WeChat");
        Assert.True(WaitFor(() => Logged("OnWXLogin()")));
    }

    [Fact]
    public void ProfileIsSentAndTheNextLoginNeedsNone()
    {
        Player p = LoggedIn("13900000023");
        Assert.True(WaitFor(() => Active(Info + "Button")));
        p.Execute("wait 0.1");
        // Picking Girl turns the Boy toggle off.
        p.Execute("click " + Info + "Bg/Girl/Tog_Girl");
        Assert.False(Player.Find(Info + "Bg/Boy/Tog_Boy").GetComponent<Toggle>().isOn);
        // Option index 2 shows "初三".
        p.Execute("select " + Info + "Bg/btn_GetGrade 2");
        Assert.Equal("初三", Text(Info + "Bg/btn_GetGrade/Label"));
        p.Execute("click " + Info + "Bg/btn_GetLocation");
        p.Execute("wait 0.1");
        // A search with no match shows the no-city placeholder in place of the full list.
        p.Execute("type " + City + "InputField 没有");
        Assert.True(Active(City + "ScrollView_Seek/NollCity") && !Active(City + "ScrollView"));
        // This search gives exactly three matches. The first one fills the location as province
        // and city, and choosing it closes the picker.
        p.Execute("type " + City + "InputField 州");
        Assert.Equal(3, Player.Find(City + "ScrollView_Seek/Content_seek").transform.childCount);
        p.Execute("click " + City + "ScrollView_Seek/Content_seek/Item_seek(Clone)");
        Assert.Equal("广东,广州市", Text(Info + "Bg/btn_GetLocation/Text_location"));
        Assert.False(Active(City.TrimEnd('/')));
        p.Execute("click " + Info + "Button");
        // Saving sends sex, province, city and grade, all four in one message, and the panel then
        // closes.
        Assert.True(WaitFor(() => ServerText().Contains("userSex:'女',userAddrProvince:'广东',userAddrCity:'广州市',userGrade:'初三'")));
        p.Execute("wait 0.1");
        Assert.False(Active(Info.TrimEnd('/')));

        // With the profile already stored, the next login does not open the panel, even after half
        // a second.
        p = AtLogin();
        Login(p, "13900000023", "pw");
        Assert.True(WaitFor(() => Active("Canvas/MainPanel")));
        p.Execute("wait 0.5");
        Assert.False(Active(Info.TrimEnd('/')));
    }

    [Fact]
    public void RecommendedCityFillsProvinceAndCity()
    {
        // The panel is built and driven directly, without logging in.
        GameObject panel = Object.Instantiate(ResourceManager.Load("UserInfoPanel")) as GameObject;
        GetUserInfo info = panel.AddComponent<GetUserInfo>();
        // Index 1 gives "初二". Index 7 leaves the grade as it was.
        info.ClassInfoChange(1);
        Assert.Equal("初二", info.userGrade);
        info.ClassInfoChange(7);
        Assert.Equal("初二", info.userGrade);
        // An empty location falls back to "北京".
        info.LocationInfoChange(string.Empty);
        Assert.Equal("北京", info.userAddress);
        info.gatLocationPanel.SetActive(true);
        // One frame runs after the picker is activated, before the recommended item is clicked.
        Engine.Step(1f / 60);
        Player p = new Player(System.IO.TextWriter.Null, false);
        p.Execute("click UserInfoPanel(Clone)/GetLocation/ScrollView/Content/Item(Clone)");
        Assert.Equal("北京", info.userAddrProvince);
        Assert.Equal("北京市", info.userAddrCity);
    }

    [Fact]
    public void GpsAddressFillsTheLocation()
    {
        // Coordinates for the GPS are set through UNITY_LOCATION. The finally block clears the
        // variable so that later tests run without a location.
        System.Environment.SetEnvironmentVariable("UNITY_LOCATION", "23.13,113.26");
        try
        {
            Player p = LoggedIn("13900000024");
            Assert.True(WaitFor(() => Active(Info.TrimEnd('/')) && Text(Info + "Bg/btn_GetLocation/Text_location") != "选择地区"));
            // The address from GPS keeps the "省" suffix on the province, unlike a city picked from
            // the list.
            Assert.Equal("广东省广州市,广州市", Text(Info + "Bg/btn_GetLocation/Text_location"));
            GetUserInfo info = Player.Find(Info.TrimEnd('/')).GetComponent<GetUserInfo>();
            Assert.Equal("广东省", info.userAddrProvince);
            Assert.Equal("广州市", info.userAddrCity);
        }
        finally { System.Environment.SetEnvironmentVariable("UNITY_LOCATION", null); }
    }
}
