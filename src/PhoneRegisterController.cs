/*
 * Handles phone sign-up or password reset in two server steps: OK checks the fields and sends the
 * code for verification; a verification reply with state 0 sends the register or change-password
 * request, chosen by pt, and a successful reply to that closes the window. Listeners are added in
 * Start and removed in OnDestroy.
 */
using LuaFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 手机注册（Register）或找回密码（Forget）：手机号、验证码、密码
/// </summary>
public class PhoneRegisterController : MonoBehaviour
{
    public PhoneType pt;
    private InputField if_phone;
    private InputField if_code;
    private InputField if_password;
    /// <summary>
    /// -1 lets the first request pass the one-second guard.
    /// </summary>
    private float clickTime = -1;

    void Start()
    {
        if_phone = transform.Find("InputField_phone").GetComponent<InputField>();
        if_code = transform.Find("InputField_code").GetComponent<InputField>();
        if_password = transform.Find("InputField_password").GetComponent<InputField>();
        if_code.transform.Find("Button_Get").GetComponent<Button>().onClick.AddListener(OnGetCodeClick);
        transform.Find("Button_ok").GetComponent<Button>().onClick.AddListener(OnOkClick);
        transform.Find("Button_back").GetComponent<Button>().onClick.AddListener(() => Destroy(gameObject));
        EventDispatcher.Instance().RegistEventListener(ServerEventName.verification.ToString(), VerificationCallback);
        EventDispatcher.Instance().RegistEventListener(DispatcherEventName.REGISTER, DoneCallback);
        EventDispatcher.Instance().RegistEventListener(ServerEventName.changePassword.ToString(), DoneCallback);
    }

    void OnDestroy()
    {
        EventDispatcher.Instance().UnregistEventListener(ServerEventName.verification.ToString(), VerificationCallback);
        EventDispatcher.Instance().UnregistEventListener(DispatcherEventName.REGISTER, DoneCallback);
        EventDispatcher.Instance().UnregistEventListener(ServerEventName.changePassword.ToString(), DoneCallback);
    }

    bool CheckPhone()
    {
        if (string.IsNullOrEmpty(if_phone.text))
        {
            Tips.Show("请输入手机号");
            return false;
        }
        // Only the length is checked, so any 11 characters pass.
        if (if_phone.text.Length != 11)
        {
            Tips.Show("手机号码有误");
            return false;
        }
        return true;
    }

    void OnGetCodeClick()
    {
        // Taps under a second apart are ignored, e.g. 10.0 then 10.6; a tap that fails the phone
        // check doesn't reset the timer.
        if (Time.realtimeSinceStartup - clickTime < 1 || !CheckPhone())
        {
            return;
        }
        clickTime = Time.realtimeSinceStartup;
        ServerEvent.GetMessageCode(if_phone.text);
    }

    void OnOkClick()
    {
        if (!CheckPhone())
        {
            return;
        }
        if (string.IsNullOrEmpty(if_code.text))
        {
            Tips.Show("请输入验证码");
            return;
        }
        if (string.IsNullOrEmpty(if_password.text))
        {
            Tips.Show("请输入密码");
            return;
        }
        // The password isn't sent yet; VerificationCallback reads the field again when the reply
        // comes.
        ServerEvent.Verification(if_phone.text, if_code.text);
    }

    /// <summary>
    /// A nonzero state shows the server's msg and stops here; pressing OK again repeats the
    /// verification.
    /// </summary>
    void VerificationCallback(EventBase eb)
    {
        BaseData data = JsonUtility.FromJson<BaseData>(eb.eventValue.ToString());
        if (data.state != 0)
        {
            Tips.Show(data.msg);
        }
        else if (pt == PhoneType.Register)
        {
            ServerEvent.Register(AccountType.phone, if_phone.text, if_password.text);
        }
        else
        {
            ServerEvent.Changepassword(if_phone.text, if_password.text);
        }
    }

    /// <summary>
    /// Both REGISTER and changePassword replies land here; the tip follows pt, not which event
    /// came.
    /// </summary>
    void DoneCallback(EventBase eb)
    {
        BaseData data = JsonUtility.FromJson<BaseData>(eb.eventValue.ToString());
        if (data.state != 0)
        {
            Tips.Show(data.msg);
            return;
        }
        Tips.Show(pt == PhoneType.Register ? "注册成功" : "密码修改成功");
        Destroy(gameObject);
    }
}
