/// <summary>
/// 服务器返回的公共字段  state 0 成功
/// </summary>
[System.Serializable]
public class BaseData
{
    public string type;
    public int state;
    public string msg;
}
