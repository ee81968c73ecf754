/*
 * Runs the home page: Start keeps the CourseType "1" videos of the video table in the static
 * videolist and builds the course buttons. Server progress is signalled by valuechange; Update
 * waits for one button per video, merges the server star counts and rebuilds the buttons.
 * Selection, refresh and the directory all go through nowVideoInfo and the two views.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 主页：课程视频按钮（CoursesScrollView）和当前视频的学习进度（StudyVideoSchedule）
/// </summary>
public class MainForm : MonoBehaviour
{
    public static MainForm instance;
    /// <summary>
    /// 课程视频（CourseType 1）
    /// </summary>
    public static List<VideoInfo> videolist = new List<VideoInfo>();
    /// <summary>
    /// 服务器的学习进度到达（VideoList.serverinfo）
    /// </summary>
    public static bool valuechange;

    public VideoInfo nowVideoInfo;
    public StudyVideoSchedule studyView;
    public CoursesScrollView courses;
    private GameObject directory;

    void Awake()
    {
        instance = this;
        studyView = transform.Find("Content/StudyVideo").GetComponent<StudyVideoSchedule>();
        courses = transform.Find("Content/Courses").GetComponent<CoursesScrollView>();
        directory = transform.Find("Directory").gameObject;
        directory.transform.Find("Close").GetComponent<Button>().onClick.AddListener(() => directory.SetActive(false));
    }

    void Start()
    {
        // videolist is static, so it is emptied before refilling, else a second Start would list
        // each video twice.
        videolist.Clear();
        foreach (VideoInfo info in LoadJson.LoadJsonFromFile<VideoInfoList>("VideoInfo").list)
        {
            if (info.CourseType == "1")
            {
                videolist.Add(info);
            }
        }
        courses.Init();
    }

    void Update()
    {
        // A flag set before the buttons exist stays set until the counts match.
        if (valuechange && courses.btnList.Count == videolist.Count)
        {
            valuechange = false;
            MergeServerInfo();
            courses.AgainInit();
        }
    }

    /// <summary>
    /// 服务器保存的进度：isLearn 为星数
    /// </summary>
    public static void MergeServerInfo()
    {
        if (VideoList.serverinfo == null || VideoList.serverinfo.data == null)
        {
            return;
        }
        foreach (VideoInfo info in videolist)
        {
            // Stars are reset first, so a video the server omits shows 0; a non-numeric isLearn
            // also gives 0, as TryParse writes 0 on failure.
            info.stars = 0;
        }
        foreach (VideoInfoItem item in VideoList.serverinfo.data)
        {
            foreach (VideoInfo info in videolist)
            {
                if (info.ID == item.videoId)
                {
                    int.TryParse(item.isLearn, out info.stars);
                }
            }
        }
    }

    /// <summary>
    /// 选中第 i 个课程视频
    /// </summary>
    public void ChangeVideoBg(int i)
    {
        nowVideoInfo = videolist[i];
        studyView.ChangeContent(nowVideoInfo);
    }

    /// <summary>
    /// 星数变化后刷新
    /// </summary>
    public void ThisPanelChange()
    {
        courses.ChangeThisView(nowVideoInfo);
        studyView.ChangeContent(nowVideoInfo);
    }

    /// <summary>
    /// 视频目录：点选其中的课程
    /// </summary>
    public void ShowVideoDirectory()
    {
        directory.SetActive(true);
        Transform content = directory.transform.Find("Content");
        // Old entries are cleared so reopening doesn't list the videos twice.
        foreach (Transform child in content)
        {
            Destroy(child.gameObject);
        }
        for (int i = 0; i < videolist.Count; i++)
        {
            // Each button needs its own copy; capturing i would give every button the final value,
            // videolist.Count.
            int n = i;
            GameObject item = UIBase.Show("OtherVideo", content);
            item.transform.Find("Text").GetComponent<Text>().text = courses.GetChinese((i + 1).ToString()) + " " + videolist[i].Name;
            item.GetComponent<Button>().onClick.AddListener(() =>
            {
                directory.SetActive(false);
                courses.OnButtonClick(n);
            });
        }
    }
}
