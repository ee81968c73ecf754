/*
 * Serializable shapes for a server reply that carries a type, a state code and a list of per-video
 * purchase and study records.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ServerVideoInfo {
    public string type;
    public int state;
    public List<VideoInfoItem> data;
}

[System.Serializable]
public class VideoInfoItem {
    public string isBuy;
    public string isLearn;
    public string userId;
    public string videoId;
    public string videoStudyInfoId;

}
