/// <summary>
/// 题目表 Type 1选择题 2思考题  Answer 选择题的正确选项
/// </summary>
[System.Serializable]
public class Question
{
    public int ID;
    public string VideoID;
    public int Type;
    public string question;
    /// <summary>
    /// Empty option texts are skipped when ChoiceQuestion builds its rows.
    /// </summary>
    public string A;
    public string B;
    public string C;
    public string D;
    public string E;
    public string F;
    /// <summary>
    /// ChoiceQuestion compares it as a string with each row's letter, which comes from the option
    /// index, so it must match exactly.
    /// </summary>
    public string Answer;
    public string AnswerParse;
    public float AnswerTime;
    public float OptionHideTime1;
    public float OptionHideTime2;
    public float OptionHideTime3;
    public float OptionHideTime4;
    public float OptionHideTime5;
    public float OptionHideTime6;
    public float OptionShowTime1;
    public float OptionShowTime2;
    public float OptionShowTime3;
    public float OptionShowTime4;
    public float OptionShowTime5;
    public float OptionShowTime6;
}
