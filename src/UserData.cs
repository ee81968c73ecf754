/*
 * Login reply: the shared type, state and msg plus the account records.
 */
using System.Collections.Generic;

/// <summary>
/// 登录返回数据
/// </summary>
[System.Serializable]
public class UserData : BaseData
{
    public List<UserAccountInformation> data;
}
