/// <summary>
/// 视频表 CourseType 1课程 2素材
/// </summary>
[System.Serializable]
public class VideoInfo
{
    public string ID;
    public string Name;
    public string Description;
    public float Times;
    public float Cost;
    public string Chapter;
    /// <summary>
    /// A string, compared with "1" by MainForm.
    /// </summary>
    public string CourseType;
    public string Url;
    public bool isbuy;
    /// <summary>
    /// Set by MainForm from the server's isLearn.
    /// </summary>
    public int stars;
}
