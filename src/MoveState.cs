/// <summary>
/// 运动状态枚举
/// </summary>
public enum MoveState  :int
{
    left, 
    right,
    stop
}
