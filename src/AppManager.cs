/*
 * Starts the app: on load StartApp builds one persistent object carrying Main, AppManager and
 * AssetBundleLoader. Awake publishes the instance and finds three panels on the main canvas, and
 * Start runs the update check. AutoLogin shows the start panel and, when a saved user exists,
 * restores it into Cache and completes login.
 */
using UnityEngine;

/// <summary>
/// 程序入口：创建 APPManager，检查更新，然后自动登录或显示登录界面
/// </summary>
public class AppManager : MonoBehaviour
{
    public static AppManager instance;
    public GameObject panel_start;
    public GameObject MainPanel;
    public GameObject FullScreen;

    /// <summary>
    /// Unity calls this once when the game loads; AddComponent runs each Awake at once, so the
    /// instance and panels are set when StartApp returns.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static void StartApp()
    {
        GameObject go = new GameObject("APPManager");
        DontDestroyOnLoad(go);
        go.AddComponent<Main>();
        go.AddComponent<AppManager>();
        go.AddComponent<AssetBundleLoader>();
    }

    void Awake()
    {
        instance = this;
        Transform canvas = UIBase.MainUI;
        panel_start = canvas.Find("panel_start").gameObject;
        MainPanel = canvas.Find("MainPanel").gameObject;
        FullScreen = canvas.Find("FullScreen").gameObject;
    }

    void Start()
    {
        CheckUpdate.Check();
    }

    /// <summary>
    /// 有保存的登录信息则直接进入主界面，否则显示登录界面
    /// </summary>
    public void AutoLogin()
    {
        DataAction.Init();
        panel_start.SetActive(true);
        // Both saved keys are needed; with either missing, only the start panel is shown.
        if (TestThisLocality.HasKey(TestThisLocality.UserData) && TestThisLocality.HasKey(TestThisLocality.loginType))
        {
            Cache.userData = JsonUtility.FromJson<UserData>(TestThisLocality.Get(TestThisLocality.UserData));
            LoginContorller.instance_password.LoginToComplete();
        }
    }
}
