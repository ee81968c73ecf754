/*
 * Holds event-name strings taken from the ServerEventName enum and routes each raw JSON message
 * from the server by its "type" field. Video-list payloads are stored straight into VideoList and
 * flagged to MainForm, while every other message is passed whole through EventDispatcher under its
 * enum name, or under UnknowEvent when no name matches.
 */
using System;
using UnityEngine;
/// <summary>
/// 通讯 类型
/// 
/// server->client()
/// </summary>
public class DispatcherEventName {

    /// <summary>
    /// 登录事件
    /// </summary>
    public static string LOGIN = ServerEventName.login.ToString();
    /// <summary>
    /// 获取收到的验证码通知
    /// </summary>
    public static string VERIFICATION_CODE = ServerEventName.verificationCode.ToString();
    /// <summary>
    /// 注册事件
    /// </summary>		
    public static readonly string REGISTER = ServerEventName.register.ToString();
    /// <summary>
    /// 获取资源播放链接 
    /// </summary>		
    public static readonly string GetPlayUrl = ServerEventName.getPlayUrl.ToString();
    /// <summary>
    /// 获取播放列表 
    /// </summary>		
    public static readonly string GetPlayList = ServerEventName.getPlayList.ToString();

    /// <summary>
    /// 获取登录状态 
    /// </summary>
    public static readonly string GetLoginState = ServerEventName.getLoginState.ToString();

    /// <summary>
    /// 获取验证码 
    /// </summary>
    public static readonly string GetMessageCode = ServerEventName.getMessageCode.ToString();
    /// <summary>
    /// 微信支付准备
    /// </summary>
    public static readonly string WeixinPay = ServerEventName.weixinPrePay.ToString();
    /// <summary>
    /// 阿里支付准备
    /// </summary>
    public static readonly string ALiPay = ServerEventName.aliPrePay.ToString();

    /// <summary>
    /// 判断服务器类型
    /// </summary>
    /// <param name="str"></param>
    public static void Judge(string str)
    {
        // Only the type field is read here; the full string is forwarded so each listener can
        // parse its own payload shape.
        BaseData basedata = JsonUtility.FromJson<BaseData>(str);
        Debug.Log(basedata.type);
       
        // This type is handled before the enum loop and returns early, so no event is dispatched
        // for it; MainForm only sees the valuechange flag.
        if (basedata.type == ServerEventName.getVideoInfoList.ToString())
        {
            VideoList.serverinfo = JsonUtility.FromJson<ServerVideoInfo>(str);
            MainForm.valuechange = true;
            return;
        }
        // Names are matched by the enum's ToString, so a type of "login" dispatches the event
        // "login" with the original JSON as its argument.
        foreach(ServerEventName e in Enum.GetValues(typeof(ServerEventName)))
        {
            if(basedata.type==e.ToString())
            {
                EventDispatcher.Instance().DispatchEvent(e.ToString(), str);
                return;
            }
        }
        // Reached only when the type equals no enum name; listeners on UnknowEvent still receive
        // the raw string.
        EventDispatcher.Instance().DispatchEvent(ServerEventName.UnknowEvent.ToString(), str);
        Debug.Log("数据不正确");
    }
}
