/*
 * Wraps the video table's list for JsonUtility; MainForm reads it through LoadJson.
 */
using System.Collections.Generic;

[System.Serializable]
public class VideoInfoList
{
    public List<VideoInfo> list;
}
