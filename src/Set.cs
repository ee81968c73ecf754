/*
 * A settings panel. On Start it adds its object to Main.formList and wires its three buttons by
 * child path. The update button is throttled by subtime, which Update counts down, and the back
 * button removes the panel from the list and destroys it. Return-to-login logs out of QQ through
 * Android when that was the login type, switches back to the start panel, resets the bottom
 * navigation and deletes the stored login keys.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Set : MonoBehaviour
{

    public Button btn_update;
    public Button btn_back;
    public Button btn_returnLogin;
    public Text text;
    public float subtime;

    // Use this for initialization
    void Start()
    {
        Main.formList.Add(this.gameObject);
        Init();
    }

    // Update is called once per frame
    void Update()
    {
        if (subtime > 0)
        {
            subtime -= Time.deltaTime;
        }
    }

    public void Init()
    {
        btn_update = this.transform.Find("bg/Button_update").GetComponent<Button>();
        btn_update.onClick.AddListener(OnBtnUpdateClick);

        btn_back = this.transform.Find("bg/Button_back").GetComponent<Button>();
        btn_back.onClick.AddListener(OnBtnBackClick);

        btn_returnLogin = this.transform.Find("bg/Button_returnLogin").GetComponent<Button>();
        btn_returnLogin.onClick.AddListener(OnReturnLoginClick);
    }

    public void OnBtnUpdateClick()
    {
        // A click sets a one-second cooldown, and Update subtracts deltaTime each frame, so
        // further clicks within about a second are ignored.
        if (subtime > 0) return;
        subtime = 1;
        CheckUpdate.Check(true);
    }
    public void OnBtnBackClick()
    {
        Main.formList.Remove(this.gameObject);
        Destroy(this.gameObject);
    }
    public void OnReturnLoginClick()
    {
        Debug.Log("退出QQ登录 = " + TestThisLocality.loginType + " |||||| " + TestThisLocality.Get(TestThisLocality.loginType));
        switch (TestThisLocality.Get(TestThisLocality.loginType))
        {
            case "Phone":
                break;
            case "QQ":
                Debug.Log("调用java logoutqq");
                // Calls the Java method LogOut_QQ on the current Unity activity; this Java bridge
                // works only in an Android build.
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("LogOut_QQ");
                break;
            case "WeChat":
                break;
            default:
                break;
        }

        AppManager.instance.MainPanel.SetActive(false);
        // Unlike OnBtnBackClick, this path does not remove the object from Main.formList before
        // destroying it.
        Destroy(this.gameObject);
        AppManager.instance.panel_start.SetActive(true);
        BottomBtn.Instance.mianScrollView.DOHorizontalNormalizedPos(0.5f, 0.5f).SetEase(Ease.OutFlash);
        BottomBtn.Instance.GetComponent<RadioButton>().SetIndex(1);

        PlayerPrefs.DeleteKey("Phone");
        PlayerPrefs.DeleteKey("QQ");
        PlayerPrefs.DeleteKey("WeChat");

        //让登陆失效
        PlayerPrefs.DeleteKey("userID");
        PlayerPrefs.DeleteKey("LoginType");

        //清除用户本地数据
        PlayerPrefs.DeleteKey("UserData");

        //清除OpenID
        PlayerPrefs.DeleteKey("weixin_openId");
        PlayerPrefs.DeleteKey("qq_openid");

        // Save writes the deletions to disk now rather than at application exit.
        PlayerPrefs.Save();
    }
    public void OnExitEvent()
    {
        OnBtnBackClick();
    }
}
