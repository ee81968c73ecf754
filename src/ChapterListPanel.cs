using UnityEngine;

/// <summary>
/// 素材页的一个章节，视频条目放在其 content 下
/// </summary>
public class ChapterListPanel : MonoBehaviour
{
}
