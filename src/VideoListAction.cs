/*
 * Serializable data shapes for a video list reply: a type and state header over id, name and
 * numeric-type entries.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class VideoListInfo  {
    public string type;
    public int state;
    public List<VideoListData> data;
}

[System.Serializable]
public class VideoListData
{
    public string videoId;
    public string videoName;
    public int videoType;

}
