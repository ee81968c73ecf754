/*
 * Persistent host object: each frame it delivers queued events, and on the back key it drops
 * destroyed windows from formList and sends OnExitEvent to the last one added. Start opens the
 * server link and quitting closes it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 常驻主对象：替其他类跑协程，连接服务器，派发事件，返回键关闭最上层的窗口
/// </summary>
public class Main : MonoBehaviour
{
    public static Main Instance;
    /// <summary>
    /// 打开的窗口，返回键调用最后一个的 OnExitEvent
    /// </summary>
    public static List<GameObject> formList = new List<GameObject>();

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        ServerEvent.Init();
    }

    void Update()
    {
        EventDispatcher.Instance().OnTick();
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            formList.RemoveAll(form => form == null);
            if (formList.Count > 0)
            {
                formList[formList.Count - 1].SendMessage("OnExitEvent");
            }
        }
    }

    void OnApplicationQuit()
    {
        ServerEvent.OnDestroy();
    }
}
