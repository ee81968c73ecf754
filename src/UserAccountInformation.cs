/// <summary>
/// 帐户信息 accountType 1手机 2 QQ 3微信
/// </summary>
[System.Serializable]
public class UserAccountInformation
{
    public string accountType;
    public string isNeedComplete;
    public string userId;
    public string weCharOpenid;
}
