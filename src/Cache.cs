/// <summary>
/// 当前登录用户的缓存
/// </summary>
public class Cache
{
    public static UserData userData;
}
