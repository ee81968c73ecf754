/// <summary>
/// coursesitem类型
/// </summary>
public enum CoursesItemType
{
    Y_X, //有标题和按钮
    Y //只有按钮
}
