/// <summary>
/// 题目表，只加载一次
/// </summary>
public class QuestionAction
{
    public static LocalData<Question> questionList;

    /// <summary>
    /// Loads on the first call only; DoExercise calls it each time and reads the same table.
    /// </summary>
    public static void Init()
    {
        if (questionList == null)
        {
            questionList = LocalData<Question>.Get();
        }
    }
}
