/*
 * Fills one video row from a VideoInfo and wires its play button. Init sets the title, duration,
 * description and price label, and loads the thumbnail into the play button's RawImage. A click
 * either asks for purchase confirmation through Dialog.Choose or opens the full-screen player
 * directly. Opening the player hides VideoList.instance and shows the OpenVideo object under
 * AppManager.instance.FullScreen.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class VideoListItem : MonoBehaviour {
    public static List<VideoListItem> list = new List<VideoListItem>();
    public VideoInfo info;
    public Button play;
    public Button dobtn;

    public void Init(VideoInfo vd) {
        info = vd;
        transform.Find("Image/title").GetComponent<Text>().text = info.Name;
        transform.Find("Image/play/time").GetComponent<Text>().text = GetTimeStr(info.Times);
        Text des = transform.Find("des").GetComponent<Text>();
        des.text = info.Description;
        Text cost = transform.Find("Image/cost").GetComponent<Text>();
        play = transform.Find("Image/play").GetComponent<Button>();
        play.onClick.AddListener(() => {
            // A priced video that is not yet bought needs confirmation first; confirming sets
            // isbuy on the VideoInfo, relabels the price and then opens the video.
            if (info.Cost > 0 && !info.isbuy) {
                Dialog.Choose("是否购买视频?\n价格：" + info.Cost, () => {
                    info.isbuy = true;
                    cost.text = "已购买";
                    OnOpenVideoClick();
                });
            }
            else {
                OnOpenVideoClick();
            }
        });
        LoadJson.LoadTexture("video/" + info.ID, play.GetComponent<RawImage>());
        if (info.Cost > 0) {
            if (info.isbuy) {
                cost.text = "已购买";
            }
            else {
                // The price is shown with two decimals, so a cost of 5 displays as ￥5.00.
                cost.text = "￥" + info.Cost.ToString("0.00");
            }
        }
        else {
            cost.text = "免费";
        }
    }

    private string GetTimeStr(float times) {
        // The duration in seconds is split into zero-padded minutes and seconds: 125 gives 02:05,
        // and 3725 gives 62:05 because hours are not split out.
        int minutes = (int)info.Times / 60;
        int sec = (int)info.Times % 60;
        string minutesStr = minutes.ToString();
        string secStr = sec.ToString();
        if (minutes < 10) {
            minutesStr = "0" + minutes;
        }
        if (sec < 10) {
            secStr = "0" + sec;
        }
        return minutesStr + ":" + secStr;
    }

    private void OnOpenVideoClick() {
        VideoList.instance.gameObject.SetActive(false);
        GameObject go = AppManager.instance.FullScreen.transform.Find("OpenVideo").gameObject;
        go.SetActive(true);
        // The player receives this row's VideoInfo, so the video opened is always the one this row
        // shows.
        go.GetComponent<VideoManager>().Show(info, false);
    }

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
}
