using System.Collections.Generic;

/// <summary>
/// 题库课程 VedioUnlock 解锁它的视频ID
/// </summary>
[System.Serializable]
public class Lession
{
    public string ID;
    public List<string> VedioUnlock;
}
