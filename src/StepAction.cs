/*
 * Turns lesson step records from a JSON file into UI under a given parent and follows each step's
 * branch rules to the next step. It also tracks a video's star count, which unlocks the exercise,
 * question-bank and bonus-box buttons and is saved through ServerEvent. A subject button and plain
 * version-data classes close the file. StepAction keeps one shared static step list, so Init must
 * run before GetLesson, SearchStepInfoByID or NextStep; NextStep finds the target step and passes it
 * to ShowStep, which builds one prefab per step type. StudyVideoSchedule resolves its children and
 * sprites in Start; ChangeContent then stores a VideoInfo and restyles every button from its
 * stars, and the On...ed methods raise the stars by one and call
 * MainForm.instance.ThisPanelChange.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class StepAction
{
    /// <summary>
    /// Guards Init so the JSON is parsed once per run; it is never reset, so later changes to the
    /// file are not reread.
    /// </summary>
    public static bool inited = false;
    /// <summary>
    /// Shared by every lookup below and null until Init runs, so calling them first throws a
    /// NullReferenceException.
    /// </summary>
    public static StepInfoList stepInfoList;

    public StepAction() {}

    public static void Init()
    {
        if (inited) return;
        // Loads the StepInfo JSON once into the shared list that GetLesson, SearchStepInfoByID and
        // NextStep read.
        stepInfoList = LoadJson.LoadJsonFromFile<StepInfoList>("StepInfo");
        inited = true;
    }
    /// <summary>
    /// Returns a new list of the lesson's steps in file order, or an empty list when no step has
    /// that LessonID; it reads the static list even though the method is on an instance.
    /// </summary>
    public List<StepInfo> GetLesson(string LessonID)
    {
        List<StepInfo> temp = new List<StepInfo>();
        foreach (StepInfo stepInfo in stepInfoList.list)
        {
            if (stepInfo.LessonID == LessonID)
            {

                temp.Add(stepInfo);
            }
        }
        return temp;
    }
    /// <summary>
    /// Linear scan that returns the first step with the given ID, or null when none matches.
    /// </summary>
    public static StepInfo SearchStepInfoByID(string StepID)
    {
        foreach (StepInfo stepInfo in stepInfoList.list)
        {
            if (stepInfo.StepID == StepID)
            {
                return stepInfo;
            }
        }
        return null;
    }

    /// <summary>
    /// 显示课程步骤
    /// </summary>
    public static void ShowStep(StepInfo info, Transform tf)
    {
        // The stored integer is cast to StepType, and each case builds a different prefab under
        // tf; a value with no matching case falls to default and adds nothing.
        StepType type = (StepType)info.StepType;
        switch (type)
        {
            case StepType.文本内容:

         
                // Instantiate with a parent keeps the prefab's local values, and the scale is then
                // forced to 1 so the text shows at its designed size.
                GameObject textPanel = GameObject.Instantiate(ResourceManager1.Load("TiKu/T_Text"), tf) as GameObject;
                textPanel.transform.localScale = Vector3.one;
                textPanel.GetComponent<Text>().text = info.StepContent;
                break;
            case StepType.图片资源:
                // This prefab is created without a parent; SetParent(tf) below keeps world scale
                // by default, which is why localScale is reset to 1 after it.
                GameObject imagePanel = GameObject.Instantiate(ResourceManager1.Load("TiKu/T_Image")) as GameObject;
                Debug.Log("info.StepContent  :" + info.StepContent);
                string path = "Image/" + info.StepContent;
                // The sprite comes from Resources under Image/ plus StepContent; if nothing loads
                // there, the Image gets a null sprite.
                imagePanel.GetComponent<Image>().sprite = Resources.Load(path, typeof(Sprite)) as Sprite;
                // Resizes the Image to the sprite's pixel size, so pictures appear at their own
                // dimensions rather than the prefab's.
                imagePanel.GetComponent<Image>().SetNativeSize();
                imagePanel.transform.SetParent(tf);
                imagePanel.transform.localScale = Vector3.one;
                break;
            case StepType.播放视频:

                GameObject videoPanel = GameObject.Instantiate(ResourceManager1.Load("TiKu/T_Image"), tf) as GameObject;
                videoPanel.transform.localScale = Vector3.one;
                
                break;
            case StepType.答题:

                GameObject item_oqb_xuanze = GameObject.Instantiate(ResourceManager1.Load("TiKu/item_oqb_xuanze"), tf) as GameObject;
                item_oqb_xuanze.transform.localScale = Vector3.one;
                // Called before questionList is read so the question data is loaded when this step
                // is the first to need it.
                QuestionAction.Init();
                Question tempQ = new Question();
                foreach (var item in QuestionAction.questionList.list)
                {
                    // For a question step, StepContent holds the question's numeric ID; int.Parse
                    // throws on non-numeric text. The loop never breaks, so with duplicate IDs the
                    // last match wins, and with no match the new empty Question is shown.
                    if (item.ID == int.Parse(info.StepContent))
                    {
                        tempQ = item;

                    }
                }
               
                item_oqb_xuanze.transform.Find("Text").GetComponent<Text>().text = tempQ.question;
                List<GameObject> optionList = new List<GameObject>();
                // Each of A to F gets an option only when its text is non-empty, in letter order.
                // For example, with A, B and D filled, three options appear labelled A, B and D,
                // with no C.
                if (tempQ.A != null && tempQ.A != string.Empty)
                {
                    GameObject option = GameObject.Instantiate(ResourceManager1.Load("TiKu/option"), item_oqb_xuanze.transform) as GameObject;
                    option.transform.localScale = Vector3.one;
                    option.transform.Find("toggle_content/Text").GetComponent<Text>().text = tempQ.A;
                    option.transform.Find("toggle_option/Text").GetComponent<Text>().text = "A";
                    optionList.Add(option);
                }
                if (tempQ.B != null && tempQ.B != string.Empty)
                {
                    GameObject option = GameObject.Instantiate(ResourceManager1.Load("TiKu/option"), item_oqb_xuanze.transform) as GameObject;
                    option.transform.localScale = Vector3.one;
                    option.transform.Find("toggle_content/Text").GetComponent<Text>().text = tempQ.B;
                    option.transform.Find("toggle_option/Text").GetComponent<Text>().text = "B";
                    optionList.Add(option);
                }
                if (tempQ.C != null && tempQ.C != string.Empty)
                {
                    GameObject option = GameObject.Instantiate(ResourceManager1.Load("TiKu/option"), item_oqb_xuanze.transform) as GameObject;
                    option.transform.localScale = Vector3.one;
                    option.transform.Find("toggle_content/Text").GetComponent<Text>().text = tempQ.C;
                    option.transform.Find("toggle_option/Text").GetComponent<Text>().text = "C";
                    optionList.Add(option);
                }
                if (tempQ.D != null && tempQ.D != string.Empty)
                {
                    GameObject option = GameObject.Instantiate(ResourceManager1.Load("TiKu/option"), item_oqb_xuanze.transform) as GameObject;
                    option.transform.localScale = Vector3.one;
                    option.transform.Find("toggle_content/Text").GetComponent<Text>().text = tempQ.D;
                    option.transform.Find("toggle_option/Text").GetComponent<Text>().text = "D";
                    optionList.Add(option);
                }
                if (tempQ.E != null && tempQ.E != string.Empty)
                {
                    GameObject option = GameObject.Instantiate(ResourceManager1.Load("TiKu/option"), item_oqb_xuanze.transform) as GameObject;
                    option.transform.localScale = Vector3.one;
                    option.transform.Find("toggle_content/Text").GetComponent<Text>().text = tempQ.E;
                    option.transform.Find("toggle_option/Text").GetComponent<Text>().text = "E";
                    optionList.Add(option);
                }
                if (tempQ.F != null && tempQ.F != string.Empty)
                {
                    GameObject option = GameObject.Instantiate(ResourceManager1.Load("TiKu/option"), item_oqb_xuanze.transform) as GameObject;
                    option.transform.localScale = Vector3.one;
                    option.transform.Find("toggle_content/Text").GetComponent<Text>().text = tempQ.F;
                    option.transform.Find("toggle_option/Text").GetComponent<Text>().text = "F";
                    optionList.Add(option);
                }
                
                // The submit button already sits in the prefab; new options are appended after it,
                // so it is moved back to the last child to follow them.
                GameObject btn = item_oqb_xuanze.transform.Find("Button").gameObject;
                btn.transform.SetSiblingIndex(item_oqb_xuanze.transform.childCount-1);
                // The closure captures optionList, so one press disables every toggle in this
                // question and locks the chosen answer. It does not score the answer or move to
                // another step.
                btn.GetComponent<Button>().onClick.AddListener(()=> {
                    foreach (var item in optionList)
                    {
                        foreach (var tog in item.GetComponentsInChildren<Toggle>())
                        {
                            tog.interactable = false;
                        }
                    }
                });
                break;

            default:
                break;
        }
    }
    /// <summary>
    /// NextStep holds entries separated by '|', each written as choice:StepID. Only the first entry
    /// that fits is shown, because each branch returns it; null when none fits.
    /// </summary>
    public static StepInfo NextStep(StepInfo info, Transform tf, string Choice="X")
    {
        if (string.IsNullOrEmpty(info.NextStep))
        {
            return null;
        }
        else
        {
            string[] tempStr = info.NextStep.Split('|');
            foreach (var item in tempStr)
            {
                Debug.Log(item);
                // Example: with NextStep "A:s2|B:s3" and Choice "B", "A" fails every test and has
                // two parts, so the loop moves on and "B:s3" shows step s3.
                string[] optionContent = item.Trim().Split(':');
                // An X entry fits any choice. Because entries are checked in order, an X entry
                // placed before a matching letter wins over it.
                if (optionContent[0] == "X")
                {
                    StepInfo tempInfo = SearchStepInfoByID(optionContent[1]);
                    ShowStep(tempInfo, tf);
                    return tempInfo;
                }
                else if (Choice==optionContent[0])
                {
                    StepInfo tempInfo = SearchStepInfoByID(optionContent[1]);
                    ShowStep(tempInfo, tf);
                    return tempInfo;
                }
                else if (optionContent.Length == 1)
                {
                    StepInfo tempInfo = SearchStepInfoByID(optionContent[0]);
                    ShowStep(tempInfo, tf);
                    return tempInfo;
                }
            }
        }
        return null;
    }
}

/// <summary>
/// 视频进度
/// </summary>
public class StudyVideoSchedule : MonoBehaviour
{
    public Button expand;
    public Button exercise;
    public Button btn_video;
    public Button btn_Xbox;

    public Image  img_isFinish;
    /// <summary>
    /// 显示视频截屏图片
    /// </summary>
    public RawImage img_video;
    public Text text_title;

    /// <summary>
    /// 进度
    /// </summary>
    public List<Toggle> StarTogs;

    /// <summary>
    /// 是否解锁可以看
    /// </summary>
    public bool isCanLook;

    /// <summary>
    /// Filled in Start with three button sprites. Index 0 is the reset look, 1 marks a button as
    /// newly available, and 2 marks it as finished, as ChangeContent uses them.
    /// </summary>
    List<Sprite> spriteList = new List<Sprite>();
    VideoInfo videoInfo;

    /// <summary>
    /// Text colours paired with the sprites: color_w for the reset look, color_y for available and
    /// color_o for finished.
    /// </summary>
    Color color_w = new Color(105 / 255f, 115 / 255f, 119 / 255f);
    Color color_y = new Color(1, 1, 1, 1);
    Color color_o = new Color(81 / 255f, 46 / 255f, 37 / 255f);

    void Start()
    {

        // These Find calls replace whatever the Inspector assigned, so the prefab must keep these
        // child paths. Start must also run before ChangeContent, because spriteList is empty until
        // then.
        exercise = transform.Find("Button_exercise").GetComponent<Button>();
        expand = transform.Find("Button_expand").GetComponent<Button>();
        btn_video = transform.Find("VideoImage/btn_openVideo").GetComponent<Button>();
        btn_Xbox = transform.Find("VideoImage/btn_essence").GetComponent<Button>();
        img_isFinish = transform.Find("VideoImage/isFinish").GetComponent<Image>();
        text_title = transform.Find("text_Title").GetComponent<Text>();
        img_video = transform.Find("VideoImage/Image_video").GetComponent<RawImage>();

        spriteList.Add(Resources.Load("UI/按钮未解锁", typeof(Sprite)) as Sprite);
        spriteList.Add(Resources.Load("UI/按钮将开始学习", typeof(Sprite)) as Sprite);
        spriteList.Add(Resources.Load("UI/按钮学完", typeof(Sprite)) as Sprite);

        //收集星数的toggle并重置
        Transform stars = transform.Find("Stars");
        for (int i = 0; i < stars.childCount; i++)
        {
            Toggle tog = stars.GetChild(i).GetComponent<Toggle>();
            if (tog)
            {
                // Only children that carry a Toggle count as stars, and they are added in sibling
                // order, so star i is the i-th such child.
                StarTogs.Add(tog);
                tog.isOn = false;
            }
        }

        //练习室
        exercise.onClick.AddListener(OnExerciseClick);
        //拓展实验室
        expand.onClick.AddListener(OnExpandClick);
        //打开视频
        btn_video.onClick.AddListener(OnOpenVideoClick);
        //精品箱
        btn_Xbox.onClick.AddListener(OnOpenXboxClick);
    }

    /// <summary>
    /// 初始化页面的状态
    /// </summary>
    public void Init()
    {
        //开始星星的状态重置
        for (int i = 0; i < StarTogs.Count; i++)
        {
            // Lights the first videoInfo.stars toggles and clears the rest. For example, with 2
            // stars and 3 toggles, the states are on, on, off. It needs videoInfo, so it runs only
            // after ChangeContent sets it.
            StarTogs[i].isOn = false;
            if (i < videoInfo.stars)
            {
                StarTogs[i].isOn = true;
            }
        }
        img_isFinish.gameObject.SetActive(false);
        btn_Xbox.gameObject.SetActive(false);


        // Loads the video's thumbnail into img_video from a path built from the video ID.
        LoadJson.LoadTexture("video/" + videoInfo.ID, img_video, null);


        text_title.text = videoInfo.Name;
        //练习室按钮
        exercise.GetComponent<Image>().sprite = spriteList[0];
        expand.GetComponent<Image>().sprite = spriteList[0];
        exercise.transform.Find("Text").GetComponent<Text>().color = color_w;
        expand.transform.Find("Text").GetComponent<Text>().color = color_w;
        expand.transform.Find("isFinish").gameObject.SetActive(false);
        exercise.transform.Find("isFinish").gameObject.SetActive(false);
        expand.transform.Find("flash").gameObject.SetActive(false);
        exercise.transform.Find("flash").gameObject.SetActive(false);
    }

    /// <summary>
    /// 根据进度刷新UI显示
    /// </summary>
    public void ChangeContent(VideoInfo _videoInfo)
    {
        videoInfo = _videoInfo;

        // Resets everything first, so the nested tests below only have to switch on what each
        // higher star count adds.
        Init();

        // Star ladder: 1 shows the video finish mark and makes the exercise button available and
        // flashing; 2 finishes the exercise and makes the expand button available; 3 finishes the
        // expand button and shows the bonus box button.
        if (videoInfo.stars > 0)
        {
            img_isFinish.gameObject.SetActive(true);
            exercise.GetComponent<Image>().sprite = spriteList[1];
            exercise.transform.Find("Text").GetComponent<Text>().color = color_y;
            exercise.transform.Find("flash").gameObject.SetActive(true);
            if (videoInfo.stars > 1)
            {
                exercise.GetComponent<Image>().sprite = spriteList[2];
                exercise.transform.Find("Text").GetComponent<Text>().color = color_o;
                exercise.transform.Find("isFinish").gameObject.SetActive(true);
                exercise.transform.Find("flash").gameObject.SetActive(false);

                expand.GetComponent<Image>().sprite = spriteList[1];
                expand.transform.Find("Text").GetComponent<Text>().color = color_y;
                expand.transform.Find("flash").gameObject.SetActive(true);
                if (videoInfo.stars > 2)
                {
                    expand.GetComponent<Image>().sprite = spriteList[2];
                    expand.transform.Find("Text").GetComponent<Text>().color = color_o;
                    expand.transform.Find("isFinish").gameObject.SetActive(true);
                    btn_Xbox.gameObject.SetActive(true);
                    expand.transform.Find("flash").gameObject.SetActive(false);
                }
            }
        }
    }

    void OnExerciseClick()
    {
        // The same thresholds as the ladder in ChangeContent, so a button that still looks locked
        // does nothing when pressed.
        if (videoInfo.stars < 1)
        {
            return;
        }

        GameObject g = Instantiate(ResourceManager1.Load("DoExercise"), AppManager.instance.FullScreen.transform) as GameObject;
        g.transform.localScale = Vector3.one;
        // The exercise panel is created under the full-screen root and given the video ID.
        g.AddComponent<DoExercise>().Init(videoInfo.ID);
    }

    void OnExpandClick()
    {
        if (videoInfo.stars < 2)
        {
            return;
        }
        GameObject g = Instantiate(ResourceManager1.Load("OpenQuestionBank"), AppManager.instance.FullScreen.transform) as GameObject;

        g.transform.localScale = Vector3.one;
        LessionAction.Init();
        Debug.Log("videoInfo.ID   " + videoInfo.ID);
        foreach (var les in LessionAction.LessionList.list)
        {
            Debug.Log("les.VedioUnlock        " + les.VedioUnlock);
            // Uses the first lesson, in list order, whose VedioUnlock contains this video's ID,
            // then returns. The tip is reached only when no lesson matches.
            if(les.VedioUnlock.Contains(videoInfo.ID))
            {
                Debug.Log("add");
                g.AddComponent<QuestionBankStep>().Init(les);
                return;
            }
        }

        Destroy(g);
        Tips.Show("没有相关题库", 0f);
    }

    /// <summary>
    /// 打开视频
    /// </summary>
    void OnOpenVideoClick()
    {
        VideoManager vm = AppManager.instance.FullScreen.transform.Find("OpenVideo1").GetComponent<VideoManager>();
        // Reuses an existing OpenVideo1 object under the full-screen root and activates it before
        // Show.
        vm.gameObject.SetActive(true);
        vm.Show(videoInfo, true);
    }

    public void OnExercised()
    {
        Debug.Log(videoInfo.stars);
        // Pushes the new star count to the server first, then updates the local value, then calls
        // ThisPanelChange after the local change.
        if (JudgeStars(2))
        {
            //更新服务端进度
            ServerEvent.SaveVideoInfo(string.Empty, Cache.userData.data[0].userId, videoInfo.ID, "0", "2");
            videoInfo.stars = 2;
            MainForm.instance.ThisPanelChange();
        }
    }

    public void OnExpanded()
    {
        if (JudgeStars(3))
        {
            //更新服务端进度
            ServerEvent.SaveVideoInfo(string.Empty, Cache.userData.data[0].userId, videoInfo.ID, "0", "3");
            videoInfo.stars = 3;
            MainForm.instance.ThisPanelChange();
        }
    }

    public void OnOpenedVideo()
    {
        //更新服务端进度
        ServerEvent.SaveVideoInfo(string.Empty, Cache.userData.data[0].userId, videoInfo.ID, "0", "1");
        videoInfo.stars = 1;
        MainForm.instance.ThisPanelChange();
    }

    /// <summary>
    /// 打开精品箱
    /// </summary>
    void OnOpenXboxClick()
    {
        GameObject g = Instantiate(ResourceManager1.Load("BaoZang"), AppManager.instance.FullScreen.transform) as GameObject;
        g.transform.localScale = Vector3.one;
        // Reached only when the button is visible, which needs 3 stars. int.Parse throws if the
        // video ID is not numeric.
        g.AddComponent<BaoZang>().Show(int.Parse(videoInfo.ID));
    }

    /// <summary>
    /// 判断是否可以进入下一步
    /// </summary>
    /// <param name="_number">星数</param>
    /// <returns></returns>
    public bool JudgeStars(int _number)
    {
        // Returns true only when _number is exactly one more than the current stars, so progress
        // moves one star at a time. With 1 star, JudgeStars(2) is true, JudgeStars(3) fails on 3 -
        // 1 > 1, and JudgeStars(1) fails the first test.
        if (videoInfo.stars >= _number)
        {
            return false;
        }

        if ((_number - videoInfo.stars) > 1)
        {
            return false;
        }
        return true;
    }



    void Update()
    {

    }
}

public class Subjects : MonoBehaviour
{
    public Button btn;
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(()=> {
            OnButtonClick();
        });
    }
    void OnButtonClick()
    {
        // Switches the main panel from the subject list to the course list by swapping which of
        // the two objects is active.
        PanelMainController.Instance.subjects.SetActive(false);
        PanelMainController.Instance.courses.SetActive(true);
    }
    void Update()
    {

    }
}
public class StoreVersion
{
    public string name;
    public string id;
    public string Version;
}

[System.Serializable]
public class VersionData
{
    public string Version;
    public int Trigger;
    public string Packagename;
    /// <summary>
    /// Initialised here so a freshly constructed VersionData never has null lists.
    /// </summary>
    public List<StoreVersion> VersionList = new List<StoreVersion>();
    public string VersionInfo;
    public List<string> Files = new List<string>();
}
