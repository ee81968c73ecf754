/// <summary>
/// 素材章节
/// </summary>
[System.Serializable]
public class MaterialChapter
{
    public string ID;
    public string Name;
}
