/*
 * JSON shape of the play-URL reply; playUrlCallBack treats state 0 as success.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class VideoURLInfo {
    public string type;
    public int state;
    public string msg;
    public List<VideoURLData> data;
}

[System.Serializable]
public class VideoURLData
{
    public string playUrl;
}
