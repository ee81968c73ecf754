/// <summary>
/// 登录方式
/// </summary>
public enum AccountType
{
    phone=1,
    qq=2,
    weChat=3
}
