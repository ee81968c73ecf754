/*
 * Opens a message window from the Dialog view: either button takes it off Main.formList, destroys
 * it and then runs its callback. Choose shows both buttons; Message hides cancel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 对话框：Choose 确定/取消，Message 只有确定
/// </summary>
public class Dialog : MonoBehaviour
{
    private Action onOk;
    private Action onCancel;

    public static void Choose(string msg, Action ok, Action cancel = null)
    {
        Show(msg, ok, cancel, true);
    }

    public static void Message(string msg, Action ok = null)
    {
        Show(msg, ok, null, false);
    }

    private static void Show(string msg, Action ok, Action cancel, bool showCancel)
    {
        GameObject go = UIBase.Show("Dialog");
        Dialog dialog = go.AddComponent<Dialog>();
        dialog.onOk = ok;
        // Without a cancel button, closing by the back key runs ok, so Message's callback fires
        // however the window is closed.
        dialog.onCancel = showCancel ? cancel : ok;
        go.transform.Find("content/Text").GetComponent<Text>().text = msg;
        go.transform.Find("content/ok").GetComponent<Button>().onClick.AddListener(() => dialog.Close(dialog.onOk));
        Button btn_cancel = go.transform.Find("content/cancel").GetComponent<Button>();
        btn_cancel.gameObject.SetActive(showCancel);
        btn_cancel.onClick.AddListener(dialog.OnExitEvent);
        Main.formList.Add(go);
    }

    /// <summary>
    /// The window leaves the list before the callback, so a dialog the callback opens becomes the
    /// top window.
    /// </summary>
    private void Close(Action callback)
    {
        Main.formList.Remove(gameObject);
        Destroy(gameObject);
        if (callback != null)
        {
            callback();
        }
    }

    public void OnExitEvent()
    {
        Close(onCancel);
    }
}
