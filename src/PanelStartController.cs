/*
 * Runs a start screen with account and password login, QQ and WeChat buttons, register and forget
 * links, and a button that scrolls to another page. Requests go out through ServerEvent, and
 * replies arrive through EventDispatcher, which this component ticks every frame. A successful
 * reply stores the account details through TestThisLocality and PlayerPrefs, then swaps this panel
 * for the sibling MainPanel.
 */
using LuaFramework;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class PanelStartController : MonoBehaviour
{
    public Button login_qq;
    public Button login_weChat;
    public Button login_shouJi;
    public LoginAuthorize loginAuthorize;

    public Button btn_register;
    public Button btn_forget;
    public Button btn_protocol;
    public Button btn_change;
    public InputField if_account;
    public InputField if_password;

    float loginClickTime = 0;
    private string m_weixinCode;

    string phoneAdress = string.Empty;
    /// <summary>
    /// Looks up children by fixed names and registers the event listeners here in Awake, so replies
    /// are handled even before Start wires the buttons.
    /// </summary>
    void Awake()
    {
        login_qq = transform.Find("QQ").GetComponent<Button>();
        login_weChat = transform.Find("WeChat").GetComponent<Button>();
        login_shouJi = transform.Find("Button_Login").GetComponent<Button>();
        btn_register = transform.Find("Button_register").GetComponent<Button>();
        if_account = transform.Find("InputField_phone").GetComponent<InputField>();
        if_password = transform.Find("InputField_password").GetComponent<InputField>();
        btn_protocol = transform.Find("TextBtn").GetComponent<Button>();
        btn_forget = transform.Find("Button_forget").GetComponent<Button>();
        btn_change = transform.Find("Button_change").GetComponent<Button>();
        Init();
    }
    // Use this for initialization
    void Start()
    {
        login_qq.onClick.AddListener(() => { LoginQQ(); });
        login_weChat.onClick.AddListener(() => { LoginWeChat(); });
        login_shouJi.onClick.AddListener(() => { LoginShouJi(); });
        btn_register.onClick.AddListener(OnRegisterClick);
        btn_protocol.onClick.AddListener(() =>
        {
            GameObject xieyi = GameObject.Instantiate(ResourceManager1.Load("Start/LogInAgreement"), transform) as GameObject;
            xieyi.transform.localScale = Vector3.one;
            xieyi.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() =>
            {
                Destroy(xieyi);
            });
        });
        btn_forget.onClick.AddListener(OnForgetClick);
        // Scrolls the ScrollRect two levels up to horizontal position 1 over half a second.
        btn_change.onClick.AddListener(() => { transform.parent.parent.GetComponent<ScrollRect>().DOHorizontalNormalizedPos(1, 0.5f).SetEase(Ease.Linear); });
    }
    //初始化
    public void Init()
    {

        EventDispatcher.Instance().RegistEventListener(DispatcherEventName.LOGIN, LoginVerify);
        EventDispatcher.Instance().RegistEventListener(DispatcherEventName.GetLoginState, GetLogin);
        phoneAdress = SystemInfo.deviceUniqueIdentifier;
    }
    //QQ登录
    public void LoginQQ()
    {
        Debug.Log("QQ 登录  ！！！！！！！！！！！！");
        // A missing key reads back as an empty string, so a first QQ login asks the Android
        // activity for authorization. Otherwise the stored id and device id go to the server.
        string openId = PlayerPrefs.GetString("qq_openid");
        if (openId == string.Empty)
        {
            QQ_Login();
        }
        else
        {
            ServerEvent.QQ_Login(openId, phoneAdress);
        }
    }
    void QQ_Login()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("Login_QQ");
    }
    //微信登录
    public void LoginWeChat()
    {
        Debug.Log("微信 登录  ！！！！！！！！！！！！");
        string openId = PlayerPrefs.GetString("weixin_openId");
        if (openId == string.Empty || openId == null)
        {
            WeChatGetCode();
        }
        else
        {
            ServerEvent.WeiXin_Login(string.Empty, openId);
        }
    }

    void WeChatGetCode()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("OnWXLogin");
    }

    //手机登录
    public void LoginShouJi()
    {
        // The phone login type is saved before the one-second click debounce, so it is recorded
        // even for ignored clicks.
        TestThisLocality.Save(TestThisLocality.loginType, TestThisLocality.Phone);
        Debug.Log("手机 登录  ！！！！！！！！！！！！");
        if (Time.realtimeSinceStartup - loginClickTime < 1)
        {
            return;
        }
        loginClickTime = Time.realtimeSinceStartup;
        ShouJiLogin();
    }

    //注册
    public void OnRegisterClick()
    {
        //加载注册预制
        GameObject go = GameObject.Instantiate(ResourceManager.Load("Start/register"), transform) as GameObject;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.AddComponent<PhoneRegisterController>().pt = PhoneType.Register;
    }
    //忘记密码
    public void OnForgetClick()
    {
        GameObject go = GameObject.Instantiate(ResourceManager.Load("Start/forget"), transform) as GameObject;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.AddComponent<PhoneRegisterController>().pt = PhoneType.Forget;
    }

    //手机登录验证
    public void ShouJiLogin()
    {
        // Both fields must be non-empty; otherwise a tip asks for whichever is missing, checking
        // the account first.
        if (if_account.text != string.Empty && if_password.text != string.Empty)
        {
            Debug.Log("账号  ：" + if_account.text);
            ServerEvent.ShouJiLogin(if_account.text, if_password.text, "1", null);
        }
        else
        {
            if (if_account.text == string.Empty)
            {
                Tips.Show("请输入账号");
            }
            else
            {
                Tips.Show("请输入密码");
            }

        }
    }

    //登录返回数据  
    public void LoginVerify(EventBase eb)
    {
        string json = eb.eventValue.ToString();
        UserData data = JsonUtility.FromJson<UserData>(json);
        Debug.Log("eb.eventValue.ToString()=" + eb.eventValue.ToString());
        /*
         *  accountType            帐户类型          string  1手机 2 QQ 3微信
            isNeedComplete       是否需要完善信息      string  true  false
            moblie				手机号码		        string
            nickname			用户昵称		          string
            userId				用户id		           int
            userType				用户类型		     string    1普通用户 2管理员
            userName				用户名		string
            passWord				密码		string
            weCharOpenid		微信唯一id		string
            vipLabelName			vip等级标签		string
            vipForeverTimes		永终身vip时长		int
            vipOrdinaryTimes		普通vip时长		int
            popluarity            人气值            int
            weflagOpenid	    微博id		string
            qqOpenId				qqid		string
            headPicUrl				用户头像		string
            isEnable				是否可用		boolean
            random					游客随机数字		int
            address					游客ip地址		string
         * */
        Cache.userData = data;
        // Cache.userData is replaced before this check, so even an empty reply overwrites the
        // cached user.
        if (data == null || data.data.Count == 0)
        {
            return;
        }
        UserAccountInformation userData = data.data[0];
        // The raw JSON is saved for every state, not only for successful logins.
        TestThisLocality.Save(TestThisLocality.UserData, json);
        if (data.state == 0)
        {
            switch (userData.accountType)
            {
                case "1":
                    TestThisLocality.Save(TestThisLocality.zhanghao, if_account.text);

                    OnStartBtnClick();
                    break;
                case "2":
                    Debug.Log("QQ登录进入游戏");
                    OnStartBtnClick();
                    break;
                case "3":
                    Debug.Log("weixin login enter app");
                    PlayerPrefs.SetString("weixin_openId", userData.weCharOpenid);
                    OnStartBtnClick();
                    break;
            }
        }
        else
        {
            // On failure, phone accounts just show the message, QQ accounts also restart the
            // native QQ login, and WeChat restarts the code request.
            switch (userData.accountType)
            {
                case "1":
                    Tips.Show(data.msg);
                    break;
                case "2":
                    Tips.Show(data.msg);
                    QQ_Login();
                    break;
                case "3":
                    WeChatGetCode();
                    break;
            }
        }
        // Runs for every state. accountType 1, 2 and 3 map to "Phone", "QQ" and "WeChat", and any
        // other value saves an empty string.
        string t = string.Empty;
        switch (userData.accountType)
        {
            case "1":
                t = "Phone";
                break;
            case "2":
                t = "QQ";
                break;
            case "3":
                t = "WeChat";
                break;
        }
        TestThisLocality.Save(TestThisLocality.loginType, t);
    }

    /// <summary>
    /// Requires a sibling named MainPanel under this panel's parent.
    /// </summary>
    public void OnStartBtnClick()
    {
        gameObject.SetActive(false);
        transform.parent.Find("MainPanel").gameObject.SetActive(true);
    }

    void Update()
    {
        // EventDispatcher is ticked only from here. Unity calls Update only while this object is
        // active, so ticking from here stops once OnStartBtnClick hides the panel.
        EventDispatcher.Instance().OnTick();
    }
    #region QQWeChatCallback
    public void UseQQAuthorize()
    {
        Debug.Log("使用QQ授权");
        // Only a non-empty saved QQ value triggers the login-state request, and its reply arrives
        // in GetLogin.
        if (TestThisLocality.HasKey(TestThisLocality.QQ) && TestThisLocality.Get(TestThisLocality.QQ) != string.Empty)
        {
            ServerEvent.GetLoginState(TestThisLocality.Get(TestThisLocality.QQ), phoneAdress, AccountType.qq);
        }
        else
        {
        }
    }

    public void UseWeChatAuthorize()
    {
    }

    public void GetLogin(EventBase eb)
    {
        UserData userdata = JsonUtility.FromJson<UserData>(eb.eventValue.ToString());

        if (userdata.state == 0)
        {
            OnStartBtnClick();
        }
        else
        {
            //使用手机登录
        }
    }

    /// <summary>
    /// Forwards the given code together with any stored WeChat open id to the server login.
    /// </summary>
    public void Login_GetWeiXinCode(string code)
    {
        m_weixinCode = code;
        string openId = PlayerPrefs.GetString("weixin_openId");
        ServerEvent.WeiXin_Login(code, openId);
    }

    /// <summary>
    /// Stores the id for later QQ clicks and sends the first-login request with the device id.
    /// </summary>
    public void Login_QQ_id(string id)
    {

        PlayerPrefs.SetString("qq_openid", id);
        ServerEvent.QQ_First_Login(id, phoneAdress);
    }
    #endregion
}
