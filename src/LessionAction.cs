/// <summary>
/// 题库课程表，只加载一次
/// </summary>
public class LessionAction
{
    public static LocalData<Lession> LessionList;

    /// <summary>
    /// Loads the table on the first call only; later calls keep the same list.
    /// </summary>
    public static void Init()
    {
        if (LessionList == null)
        {
            LessionList = LocalData<Lession>.Get();
        }
    }
}
