/*
 * Drives one of two login pages on a horizontally scrolling start panel. The same component runs
 * once with type 0 (phone and password) and once with type 1 (phone and verification code), and
 * each copy stores itself in a static field. Clicks send phone, QQ, WeChat or code requests
 * through ServerEvent. The replies come back as EventDispatcher events that both pages receive, so
 * the static loginPage records which page sent the request and only that page handles the reply. A
 * successful reply caches the user, saves login details through TestThisLocality and opens the
 * main panel.
 */
using LuaFramework;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LoginContorller : MonoBehaviour
{
    /// <summary>
    /// Must be set before Awake, for example in the Inspector, because Awake and Start use it to
    /// choose which child controls to look up and which buttons to wire.
    /// </summary>
    public int type = 0; //0 密码  1 验证码
    /// <summary>
    /// The change button reads the other page's instance to copy the phone number across. Replies
    /// fall back to instance_password when no page has started a login.
    /// </summary>
    public static LoginContorller instance_password;
    public static LoginContorller instance_code;

    public Button btn_login;
    public Button btn_QQ;
    public Button btn_WeChat;

    public InputField if_phoneNumber;
    public InputField if_Code;
    public Button btn_getCode;
    public Button btn_XY;
    public Button btn_change;

    public Button btn_register;

    public Button btn_forget;
    private string m_weixinCode;

    public static List<Text> versionlist = new List<Text>();

    //获取验证码
    public float LoginClickTime;
    public Text textTime;
    /// <summary>
    /// GetMessageCodeCallback sets isGetCode to true and time to 60. Update counts time down into
    /// textTime, and LoginToComplete clears the flag.
    /// </summary>
    public bool isGetCode;
    public float time;

    string phoneAdress = string.Empty;
    //发起登录的页面，两个页面都收到登录返回
    static LoginContorller loginPage;

    /// <summary>
    /// Child controls are found by fixed names, so the prefab must contain them. The Get button and
    /// its label are looked up only on the code page, and register and forget only on the password
    /// page.
    /// </summary>
    private void Awake()
    {
        btn_login = transform.Find("Button_Login").GetComponent<Button>();
        btn_QQ = transform.Find("QQ").GetComponent<Button>();
        btn_WeChat = transform.Find("WeChat").GetComponent<Button>();

        Text ve = transform.Find("version").GetComponent<Text>();
        versionlist.Add(ve);

        if_phoneNumber = transform.Find("InputField_phone").GetComponent<InputField>();
        if_Code = transform.Find("InputField_code").GetComponent<InputField>();
        if (type == 1)
        {
            btn_getCode = if_Code.transform.Find("Button_Get").GetComponent<Button>();
            textTime = btn_getCode.transform.Find("Text").GetComponent<Text>();
            instance_code = this;
        }
        else
        {
            btn_register = transform.Find("Button_register").GetComponent<Button>();
            btn_forget = transform.Find("Button_forget").GetComponent<Button>();
            instance_password = this;
        }
        btn_XY = transform.Find("TextBtn").GetComponent<Button>();
        btn_change = transform.Find("Button_change").GetComponent<Button>();

    }

    // Use this for initialization
    void Start()
    {
        btn_login.onClick.AddListener(OnLoginBtnClick);
        btn_QQ.onClick.AddListener(OnQQBtnClick);
        btn_WeChat.onClick.AddListener(OnWeChatBtnClick);
        btn_XY.onClick.AddListener(OnXieYiBtnClick);
        if (type == 1)
        {
            btn_getCode.onClick.AddListener(OnGetCodeBtnClick);
        }
        else
        {
            btn_register.onClick.AddListener(OnRegisterClick);
            btn_forget.onClick.AddListener(OnForgetClick);
        }

        // Slides the start panel's ScrollRect to the other page over 0.5 s, to position 1 from the
        // password page and 0 from the code page. It then copies the typed number into that page's
        // field, so both static instances must exist.
        btn_change.onClick.AddListener(() =>
        {
            if (type == 0)
            {
                AppManager.instance.panel_start.GetComponent<ScrollRect>().DOHorizontalNormalizedPos(1, 0.5f).SetEase(Ease.Linear);
                //配置手机号
                instance_code.if_phoneNumber.text = if_phoneNumber.text;
            }
            else
            {
                AppManager.instance.panel_start.GetComponent<ScrollRect>().DOHorizontalNormalizedPos(0, 0.5f).SetEase(Ease.Linear);
                //配置手机号
                instance_password.if_phoneNumber.text = if_phoneNumber.text;
            }
        });
        Init();
    }
    void Init()
    {
        // Every page registers, so each reply reaches both pages and the handlers filter on
        // loginPage. OnDestroy removes these same three registrations.
        EventDispatcher.Instance().RegistEventListener(DispatcherEventName.LOGIN, LoginVerify);
        EventDispatcher.Instance().RegistEventListener(DispatcherEventName.GetLoginState, GetLogin);
        EventDispatcher.Instance().RegistEventListener(DispatcherEventName.GetMessageCode, GetMessageCodeCallback);

        //获取保存在本地的账号密码
        if (TestThisLocality.HasKey(TestThisLocality.zhanghao))
        {
            // Prefills the phone number saved by the last successful phone login; with none saved
            // the field is cleared.
            if_phoneNumber.text = TestThisLocality.Get(TestThisLocality.zhanghao);
        }
        else
        {
            if_phoneNumber.text = string.Empty;
        }
        if_Code.text = string.Empty;
        //获取手机标识
        phoneAdress = SystemInfo.deviceUniqueIdentifier;
    }
    public void OnDestroy()
    {
        EventDispatcher.Instance().UnregistEventListener(DispatcherEventName.LOGIN, LoginVerify);
        EventDispatcher.Instance().UnregistEventListener(DispatcherEventName.GetLoginState, GetLogin);
        EventDispatcher.Instance().UnregistEventListener(DispatcherEventName.GetMessageCode, GetMessageCodeCallback);
        // Clearing the static pointer makes later replies fall back to instance_password instead
        // of a destroyed page.
        if (loginPage == this) loginPage = null;
    }

    /// <summary>
    /// Opens the register prefab as a centred, unit-scale child and attaches a
    /// PhoneRegisterController in Register mode. OnForgetClick does the same with the forget prefab
    /// in Forget mode.
    /// </summary>
    public void OnRegisterClick()
    {
        //加载注册预制
        GameObject go = GameObject.Instantiate(ResourceManager.Load("Start/register"), transform) as GameObject;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.AddComponent<PhoneRegisterController>().pt = PhoneType.Register;
    }
    public void OnForgetClick()
    {
        GameObject go = GameObject.Instantiate(ResourceManager.Load("Start/forget"), transform) as GameObject;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.AddComponent<PhoneRegisterController>().pt = PhoneType.Forget;
    }

    /// <summary>
    /// Both fields must be non-empty. The code field goes in as the second ShouJiLogin argument on
    /// the password page and as the fourth on the code page, with the unused one left null.
    /// </summary>
    void OnLoginBtnClick()
    {
        if (!string.IsNullOrEmpty(if_phoneNumber.text) && !string.IsNullOrEmpty(if_Code.text))
        {
            Debug.Log("账号  :" + if_phoneNumber.text);
            loginPage = this;
            if (type == 0)
            {
                ServerEvent.ShouJiLogin(if_phoneNumber.text, if_Code.text, "1", null);
            }
            else
            {
                ServerEvent.ShouJiLogin(if_phoneNumber.text, null, "1", if_Code.text);
            }
        }
        else
        {
            if (string.IsNullOrEmpty(if_phoneNumber.text))
            {
                Debug.Log("请输入账号");
            }
            else
            {
                Debug.Log("请输入密码");
            }
        }
    }
    /// <summary>
    /// A stored QQ open id is sent straight to the server with the device id. PlayerPrefs.GetString
    /// returns an empty string for a missing key, so a first login calls the Android activity's
    /// Login_QQ instead.
    /// </summary>
    void OnQQBtnClick()
    {
        Debug.Log("QQ 登录  ！！！！！！！！！！！！");
        loginPage = this;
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

    /// <summary>
    /// Same pattern as QQ: a stored WeChat open id is sent with an empty code, and otherwise the
    /// Android activity's OnWXLogin is called.
    /// </summary>
    void OnWeChatBtnClick()
    {
        Debug.Log("微信  登录  ！！！！！！！");
        loginPage = this;
        string openId = PlayerPrefs.GetString("weixin_openId");
        if (openId == string.Empty || openId == null)
        {
            WeChatGetCode();
        }
        else
        {
            ServerEvent.WeiXin_Login("", openId);
        }

    }

    void WeChatGetCode()
    {
        Debug.Log("Java get login llldjlfasdj");
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("OnWXLogin");
    }

    /// <summary>
    /// 获取验证码
    /// </summary>
    void OnGetCodeBtnClick()
    {
        // Clicks within one second of the previous one are ignored. The time is recorded before
        // validation, so a rejected click also restarts the window.
        if (Time.realtimeSinceStartup - LoginClickTime < 1)
        {
            return;
        }

        LoginClickTime = Time.realtimeSinceStartup;
        if (string.IsNullOrEmpty(if_phoneNumber.text))
        {
            Tips.Show("请输入手机号");
            return;
        }

        // Only exactly 11 characters pass; a 10-character entry shows the error and sends nothing.
        // Digits are not checked.
        if (if_phoneNumber.text.Length != 11)
        {
            Tips.Show("手机号码有误");
            return;
        }
        ServerEvent.GetMessageCode(if_phoneNumber.text, "0");
    }

    void OnXieYiBtnClick()
    {
        GameObject xieyi = GameObject.Instantiate(ResourceManager.Load("Start/LogInAgreement"), transform) as GameObject;
        xieyi.transform.localScale = Vector3.one;
        xieyi.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() =>
        {
            Destroy(xieyi);
        });
    }

    public void Login()
    {
        gameObject.SetActive(false);
        Instantiate(ResourceManager.Load("UserInfoPanel"), AppManager.instance.FullScreen.transform);
    }

    //登录验证
    public void LoginVerify(EventBase eb)
    {
        // Only the page that sent the request handles the reply, or instance_password when
        // loginPage is null, so each reply is handled once.
        if (this != (loginPage ?? instance_password)) return;
        string json = eb.eventValue.ToString();
        UserData data = JsonUtility.FromJson<UserData>(json);
        Debug.Log("eb.eventValue.ToString()=" + json);
        // With a user record, state 1 re-runs the matching third-party sign-in (2 QQ, 3 WeChat)
        // and shows the message only for phone accounts.
        if (data.state == 1)
        {
            if (data.data == null || data.data.Count == 0)
            {
                Tips.Show(data.msg);
            }
            else
            {
                UserAccountInformation uf = data.data[0];
                switch (uf.accountType)
                {
                    case "1":
                        Tips.Show(data.msg);
                        break;
                    case "2":
                        QQ_Login();
                        break;
                    case "3":
                        WeChatGetCode();
                        break;
                }
            }
        }
        else
        {
            if (data.data == null || data.data.Count == 0)
            {
                Tips.Show(data.msg);
                return;
            }
            UserAccountInformation userData = data.data[0];
            if (data.state == 0)
            {
                // For state 0 the reply is cached, the raw JSON is saved, and accountType (1
                // phone, 2 QQ, 3 WeChat) picks the login type to save before leaving the page. Any
                // other accountType is cached but never reaches LoginToComplete.
                Cache.userData = data;
                TestThisLocality.Save(TestThisLocality.UserData, json);
                // The profile panel opens only when isNeedComplete is the string "true" and this
                // page is active; the page switch below still runs.
                if (userData.isNeedComplete == "true" && gameObject.activeInHierarchy)
                {
                    GameObject go = GameObject.Instantiate(ResourceManager.Load("UserInfoPanel"), AppManager.instance.FullScreen.transform) as GameObject;
                    GetUserInfo gi = go.AddComponent<GetUserInfo>();
                    gi.userId = userData.userId;
                }

                switch (userData.accountType)
                {
                    case "1":
                        TestThisLocality.Save(TestThisLocality.zhanghao, if_phoneNumber.text);
                        TestThisLocality.Save(TestThisLocality.loginType, TestThisLocality.Phone);
                        LoginToComplete();
                        break;
                    case "2":
                        TestThisLocality.Save(TestThisLocality.loginType, TestThisLocality.QQ);
                        LoginToComplete();
                        break;
                    case "3":
                        TestThisLocality.Save(TestThisLocality.loginType, TestThisLocality.WeChat);
                        // Storing the returned open id lets the next WeChat click skip the Android
                        // code request.
                        PlayerPrefs.SetString("weixin_openId", userData.weCharOpenid);
                        LoginToComplete();
                        break;
                }
            }
            else
            {
                switch (userData.accountType)
                {
                    case "1":
                        Tips.Show(data.msg);
                        break;
                    case "2":
                        Tips.Show(data.msg);
                        break;
                    case "3":
                        WeChatGetCode();
                        break;
                }
            }
        }
    }

    #region QQ,WeCharCallback
    public void GetLogin(EventBase eb)
    {
        // Uses the same sender filter as LoginVerify; only state 0 caches the reply and opens the
        // main panel.
        if (this != (loginPage ?? instance_password)) return;
        UserData userdata = JsonUtility.FromJson<UserData>(eb.eventValue.ToString());

        if (userdata.state == 0)
        {
            Cache.userData = userdata;
            LoginToComplete();
        }
        else
        {

        }
    }

    /// <summary>
    /// Sends the given code with any stored open id. loginPage is not set here, so the reply goes
    /// to the last sender or to the fallback page.
    /// </summary>
    public void Login_GetWeiXinCode(string code)
    {
        m_weixinCode = code;
        string openId = PlayerPrefs.GetString("weixin_openId");
        ServerEvent.WeiXin_Login(code, openId);
        TestThisLocality.Save(TestThisLocality.loginType, TestThisLocality.WeChat);
    }

    public void Login_QQ_id(string id)
    {
        PlayerPrefs.SetString("qq_openid", id);
        ServerEvent.QQ_First_Login(id, phoneAdress);
        TestThisLocality.Save(TestThisLocality.loginType, TestThisLocality.QQ);
    }

    #endregion
    //登录成功 跳转界面
    public void LoginToComplete()
    {
        // Stops any countdown and, on the code page, restores the Get button. The video request
        // reads Cache.userData.data[0], so the cached reply must hold at least one user.
        isGetCode = false;
        if (type == 1)
        {
            textTime.text = "获取";
            btn_getCode.interactable = true;
            textTime.color = Color.black;
        }
        AppManager.instance.panel_start.SetActive(false);
        AppManager.instance.MainPanel.transform.Find("Bottom").GetComponent<RadioButton>().Index = 1;
        AppManager.instance.MainPanel.gameObject.SetActive(true);
        ServerEvent.GetVideoInfoList(Cache.userData.data[0].userId);
        if_Code.text = string.Empty;
    }

    #region 验证码
    /// <summary>
    /// btn_getCode is assigned in Awake only for type 1, so these null checks keep the tip and the
    /// 60-second countdown on the code page.
    /// </summary>
    public void GetMessageCodeCallback(EventBase eb)
    {
        BaseData data = JsonUtility.FromJson<BaseData>(eb.eventValue.ToString());
        //state 0  成功   1 失败  2  帐号被冻结   3 帐号已注销
        //msg 返回内容
        if (data.state == 0)
        {
            if (btn_getCode != null)
            {
                Tips.Show("验证码已发至您手机");
                isGetCode = true;
                time = 60;
                btn_getCode.interactable = false;
                textTime.color = Color.white;
            }
        }
        else if (btn_getCode != null)
        {
            Tips.Show(data.msg);
        }
    }

    #endregion

    public void Update()
    {
        if (isGetCode)
        {
            // Shows whole seconds truncated: 59.7 shows "59s" and 0.4 shows "0s". Once time
            // reaches 0 or below, the button becomes clickable again.
            time -= Time.deltaTime;
            if (time > 0)
            {
                textTime.text = ((int)time).ToString() + "s";
            }
            else
            {
                isGetCode = false;
                textTime.text = "获取";
                btn_getCode.interactable = true;
                textTime.color = Color.black;
            }
        }
    }

}
