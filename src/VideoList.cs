/*
 * Builds the panel that lists course videos. Start stores the instance and calls Init. Init reads
 * video and chapter records from JSON through LoadJson and creates one ChapterItem panel per
 * chapter under the scroll content. It then places a VideoListItem inside the chapter each video
 * names; a video whose Chapter matches no chapter ID is not shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
public class VideoList : MonoBehaviour {
    public static VideoList instance;
    public static ServerVideoInfo serverinfo = null;
    public static List<VideoInfo> datalist = new List<VideoInfo>();
    public List<MaterialChapter> chapterlist = new List<MaterialChapter>();
    public Dictionary<string, ChapterListPanel> ChapterDir = new Dictionary<string, ChapterListPanel>();
    void Start() {
        instance = this;
        Init();
    }

    void Update() {

    }

    private void InitData() {
        VideoInfoList info = LoadJson.LoadJsonFromFile<VideoInfoList>("VideoInfo");
        // datalist is static and outlives this component, so it is cleared before refilling; only
        // entries with CourseType "2" are kept.
        datalist.Clear();
        foreach (var item in info.list) {
            if (item.CourseType == "2") {
                datalist.Add(item);
            }
        }
        MaterialChapterList list = LoadJson.LoadJsonFromFile<MaterialChapterList>("MaterialChapter");
        foreach (var item in list.list) {
            chapterlist.Add(item);
        }
    }

    private void Init() {
        Transform contentTrans = transform.Find("Scroll View/Viewport/Content");
        InitData();
        Debug.Log("init");
        // The static item list is emptied before rebuilding, so it holds only the rows created by
        // this call.
        VideoListItem.list.Clear();
        foreach (var vd in chapterlist) {
            GameObject go = UIBase.Show("ChapterItem", contentTrans);
            ChapterListPanel chapterPanel = go.AddComponent<ChapterListPanel>();
            // Chapter IDs must be unique, because Add throws on a duplicate key.
            ChapterDir.Add(vd.ID, chapterPanel);
            go.transform.Find("title/Text").GetComponent<Text>().text = vd.Name;
            go.transform.Find("title/Image/Text").GetComponent<Text>().text = vd.ID;
        }
        foreach (VideoInfo vd in datalist) {
            if (ChapterDir.ContainsKey(vd.Chapter)) {
                // Each video row goes under the content child of its chapter panel.
                Transform trans = ChapterDir[vd.Chapter].transform.Find("content");
                GameObject go = UIBase.Show("VideoListItem", trans);
                VideoListItem item = go.AddComponent<VideoListItem>();
                item.Init(vd);
                VideoListItem.list.Add(item);
            }
        }
    }
}
