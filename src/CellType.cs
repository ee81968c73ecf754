/// <summary>
/// 积木块状态
/// </summary>
public enum CellType
{
    idle,
    active,
    expect
}
