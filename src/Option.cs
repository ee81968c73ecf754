/// <summary>
/// 选项枚举类
/// </summary>
public enum Option
{
    A,B,C,D,E,F
}
