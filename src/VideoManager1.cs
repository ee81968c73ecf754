/*
 * Drives a Unity video screen for one lesson video, with a small in-page player and a rotated
 * full-screen player that share a single runtime-added VideoPlayer. Awake runs Init once to wire
 * every button, slider and player event. Show(info) then fills in the text and the related-video
 * list. StartPlay asks the server for a play address; playUrlCallBack arrives through the
 * EventDispatcher and prepares the player, and Prepared starts playback. From then on Update moves
 * both sliders, detects the end of the video and hides the control bars. A slider drag pauses,
 * seeks and lets seekCompleted resume, all coordinated through the shared state field.
 */
using LuaFramework;
using UnityEngine;

public class VideoManager1 : MonoBehaviour
{
    static public VideoManager1 Instance;

    /// <summary>
    /// Current playback phase, which Update, the tap handlers and the player callbacks all branch
    /// on. SetState writes it last, so a state set inside ResetVideo is overwritten by the
    /// requested one.
    /// </summary>
    private VideoState state;
    /// <summary>
    /// Guards Init, which is called from both Awake and Show; without it every listener and the two
    /// added components would be attached a second time.
    /// </summary>
    private bool inited;

    private VideoInfo _videoInfo;
    private UnityEngine.Video.VideoPlayer videoPlayer;

    private AudioSource audioSource;

    //UI
    private UnityEngine.UI.Button down_back;
    private UnityEngine.UI.Button start;
    private UnityEngine.UI.Button back;
    private UnityEngine.UI.Button play;
    private UnityEngine.UI.Button pause;
    private UnityEngine.UI.Button full;

    private UnityEngine.UI.Button answer;
    private UnityEngine.UI.Button question;

    private UnityEngine.UI.Button full_back;
    private UnityEngine.UI.Button full_play;
    private UnityEngine.UI.Button full_pause;
    private UnityEngine.UI.Button full_full;

    private UnityEngine.UI.Text text_title;
    private UnityEngine.UI.Text text_description;
    private UnityEngine.UI.Slider slider_video;
    private UnityEngine.UI.Slider slider_full;
    private UnityEngine.UI.Text text_time;
    private UnityEngine.UI.Text text_count;
    private UnityEngine.UI.Text Text_time;

    private Transform waiticon;
    private Transform waiticon_full;
    private UnityEngine.UI.RawImage MiniScreen;
    private UnityEngine.UI.RawImage FullScreen;

    Transform Movieobj;
    Transform move_down;
    Transform move_up;
    Transform full_move_down;
    Transform full_move_up;

    /// <summary>
    /// Placeholder shown on both screens whenever nothing is playing; loaded in Init and restored
    /// by ResetVideo.
    /// </summary>
    public Texture2D blackTexture;

    int minutes;
    int seconds;
    float time;

    /// <summary>
    /// True while a finger is down on either slider, so Update stops writing the playback frame
    /// into a slider the user is dragging.
    /// </summary>
    bool isdown;

    /// <summary>
    /// Seconds left before the control bars auto-hide; Update counts it down only while a bar is
    /// visible. Each tap that shows the bars, and each play or pause, refills it from maxhidTime.
    /// </summary>
    float hideTime = 3f;
    float maxhidTime = 5f;
    float time_Count;
    float time_Current;

    /// <summary>
    /// Total-duration label text; it keeps this default until Prepared computes the real length.
    /// </summary>
    string maxtime = "0:00";

    public void Awake()
    {
        Init();
    }

    private void Init()
    {
        if(inited) {
            return;
        }
        blackTexture = Resources.Load("black") as Texture2D;
        Movieobj = transform.Find("Scroll View/Content/Movie");
        MiniScreen = Movieobj.GetComponent<UnityEngine.UI.RawImage>();
        MiniScreen.texture = blackTexture;
        // Tapping the small screen toggles both control bars, and showing them restarts the
        // 5-second hide timer. Taps are ignored before playback has begun (state inited).
        Movieobj.transform.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
        {
            if (state == VideoState.inited) return;
            if (move_down.gameObject.activeSelf)
            {
                move_down.gameObject.SetActive(false);
                move_up.gameObject.SetActive(false);
            }
            else
            {
                move_down.gameObject.SetActive(true);
                move_up.gameObject.SetActive(true);
                hideTime = maxhidTime;
            }
        });
        move_up = Movieobj.transform.Find("move_up");
        down_back = move_up.transform.Find("back").GetComponent<UnityEngine.UI.Button>();
        down_back.onClick.AddListener(() =>
        {
            Exit();
        });
        full = move_up.transform.Find("full").GetComponent<UnityEngine.UI.Button>();
        full.onClick.AddListener(() =>
        {
            SetFullscreen(true);
        });
        //进入时的界面
        start = Movieobj.transform.Find("play").GetComponent<UnityEngine.UI.Button>();
        start.onClick.AddListener(() =>
        {
            StartPlay();
        });
        back = Movieobj.transform.Find("back").GetComponent<UnityEngine.UI.Button>();
        back.onClick.AddListener(() =>
        {
            Exit();
        });

        waiticon = Movieobj.transform.Find("wait");

        //播放中的界面
        move_down = Movieobj.transform.Find("move_down");
        play = move_down.transform.Find("play").GetComponent<UnityEngine.UI.Button>();
        play.onClick.AddListener(() =>
        {
            SetState(VideoState.play);
        });
        pause = move_down.transform.Find("pause").GetComponent<UnityEngine.UI.Button>();
        pause.onClick.AddListener(() =>
        {
            SetState(VideoState.pause);
        });
        slider_video = move_down.transform.Find("SliderVideo").GetComponent<UnityEngine.UI.Slider>();
        EventTriggerListener video_ETL = EventTriggerListener.Get(slider_video.gameObject);
        text_count = move_down.transform.Find("Text_count").GetComponent<UnityEngine.UI.Text>();
        Text_time = move_down.transform.Find("Text_time").GetComponent<UnityEngine.UI.Text>();

        //介绍界面
        text_title = transform.Find("Scroll View/Content/Image_intro/title").GetComponent<UnityEngine.UI.Text>();
        text_description = transform.Find("Scroll View/Content/Image_intro/Text").GetComponent<UnityEngine.UI.Text>();
        FullScreen = transform.Find("Scroll View/fullsceen").gameObject.GetComponent<UnityEngine.UI.RawImage>();
        FullScreen.texture = blackTexture;
        // Same toggle as the small screen, but for the full-screen bars; both tap handlers share
        // the single hideTime timer.
        FullScreen.transform.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
        {
            if (state == VideoState.inited) return;
            if (full_move_down.gameObject.activeSelf)
            {
                full_move_down.gameObject.SetActive(false);
                full_move_up.gameObject.SetActive(false);
            }
            else
            {
                full_move_down.gameObject.SetActive(true);
                full_move_up.gameObject.SetActive(true);
                hideTime = maxhidTime;
            }
        });
        waiticon_full = FullScreen.transform.Find("wait");
        full_move_down = FullScreen.transform.Find("move_down");
        full_move_up = FullScreen.transform.Find("move_up");
        full_back = FullScreen.transform.Find("move_up/back").GetComponent<UnityEngine.UI.Button>();
        full_back.onClick.AddListener(() =>
        {
            SetFullscreen(false);
        });
        full_full = FullScreen.transform.Find("move_up/full").GetComponent<UnityEngine.UI.Button>();
        full_full.onClick.AddListener(() =>
        {
            SetFullscreen(false);
        });
        full_play = FullScreen.transform.Find("move_down/play").GetComponent<UnityEngine.UI.Button>();
        full_play.onClick.AddListener(() =>
        {
            SetState(VideoState.play);
        });
        full_pause = FullScreen.transform.Find("move_down/pause").GetComponent<UnityEngine.UI.Button>();
        full_pause.onClick.AddListener(() =>
        {
            SetState(VideoState.pause);
        });
        slider_full = full_move_down.transform.Find("SliderVideo").GetComponent<UnityEngine.UI.Slider>();
        EventTriggerListener full_sliderETL = EventTriggerListener.Get(slider_full.gameObject);
        // Sliders hold frame indices. On release the player is paused, the state is set to wait
        // and the chosen frame is assigned; seekCompleted then resumes playback. The other slider
        // is copied so both stay in step.
        video_ETL.onDown += delegate (GameObject go)
        {
            isdown = true;
        };

        video_ETL.onUp += delegate (GameObject go)
        {
            isdown = false;
            SetState(VideoState.wait);
            videoPlayer.Pause();
            long frame_video = (long)slider_video.value;
            // A drop at the very end is moved back one second's worth of frames. For example, with
            // 3000 frames at 30 fps a release at 3000 seeks to 2970, so the end-of-video check in
            // Update fires after real playback rather than straight after the seek.
            if (frame_video == slider_video.maxValue)
            {
                frame_video -= (long)videoPlayer.frameRate;
            }
            videoPlayer.frame = frame_video;
            Debug.Log("slider_video.value=" + slider_video.value);
            slider_full.value = slider_video.value;
        };
        full_sliderETL.onDown += delegate (GameObject go)
        {
            isdown = true;
        };

        full_sliderETL.onUp += delegate (GameObject go)
        {
            isdown = false;
            SetState(VideoState.wait);
            videoPlayer.Pause();
            long frame_full = (long)slider_full.value;
            if (frame_full == slider_full.maxValue)
            {
                frame_full-= (long)videoPlayer.frameRate;
            }
            videoPlayer.frame = frame_full;
            Debug.Log("slider_full.value=" + slider_full.value);
            slider_video.value = slider_full.value;
        };

        //播放答题和题库
        answer = transform.Find("Scroll View/Content/Image/answer").GetComponent<UnityEngine.UI.Button>();
        // Pauses playback and opens the exercise view. Its anchored position and size delta are
        // zeroed so it matches its anchors, and it is initialised with the current video's ID.
        answer.onClick.AddListener(() =>
        {
            SetState(VideoState.pause);
            var mobj = UIBase.Show("DoExercise", null);
            RectTransform rect = mobj.transform.GetComponent<RectTransform>();
            rect.anchoredPosition = Vector2.zero;
            rect.sizeDelta = Vector2.zero;
            mobj.AddComponent<DoExercise>().Init(_videoInfo.ID);
        });
        question = transform.Find("Scroll View/Content/Image/question").GetComponent<UnityEngine.UI.Button>();
        question.onClick.AddListener(() =>
        {
            // Opens the question bank for the first lesson whose VedioUnlock list contains this
            // video's ID. If no lesson matches, the created object is destroyed and a tip is shown
            // instead; playback is paused only when a match is found.
            GameObject obj = Instantiate(ResourceManager1.Load("OpenQuestionBank"), GameObject.Find("Canvas").transform) as GameObject;
            obj.transform.localScale = Vector3.one;
            LessionAction.Init();
            foreach (var item in LessionAction.LessionList.list)
            {
                foreach (var videoId in item.VedioUnlock)
                {
                    if (videoId == _videoInfo.ID)
                    {
                        SetState(VideoState.pause);
                        obj.AddComponent<QuestionBankStep>().Init(item);
                        return;
                    }
                }
            }
            Destroy(obj);
            Tips.Show("没有相关题库");
        });

        //播放视频
        videoPlayer = this.gameObject.AddComponent<UnityEngine.Video.VideoPlayer>();
        audioSource = this.gameObject.AddComponent<AudioSource>();
        videoPlayer.playOnAwake = false;
        audioSource.playOnAwake = false;
        videoPlayer.source = UnityEngine.Video.VideoSource.Url;
        videoPlayer.audioOutputMode = UnityEngine.Video.VideoAudioOutputMode.AudioSource;
        videoPlayer.SetTargetAudioSource(0, audioSource);

        videoPlayer.prepareCompleted += Prepared;
        videoPlayer.frameReady += frameReady;
        videoPlayer.loopPointReached += loopPointReached;
        videoPlayer.seekCompleted += seekCompleted;
        videoPlayer.started += started;
        videoPlayer.errorReceived += errorReceived;
        videoPlayer.frameDropped += frameDropped;
        // Every slider change, whether from a drag or from Update's per-frame write, refreshes the
        // time label through ChangeVideo.
        slider_video.onValueChanged.AddListener((float a) =>
        {
            ChangeVideo(slider_video.value);
        }); 
        slider_full.onValueChanged.AddListener((float a) =>
        {
            ChangeVideo(slider_full.value);
        });
        // Server replies arrive as events: a play-list reply leads to a play-URL request, and the
        // play-URL reply prepares the player.
        EventDispatcher.Instance().RegistEventListener(DispatcherEventName.GetPlayList, playListCallBack);
        EventDispatcher.Instance().RegistEventListener(DispatcherEventName.GetPlayUrl, playUrlCallBack);
        inited = true;
    }

    /// <summary>
    /// Parses the list JSON and requests the play address of the first entry only; a null or empty
    /// list is ignored.
    /// </summary>
    public void playListCallBack(EventBase eb)
    {
        VideoListInfo videoinfo = JsonUtility.FromJson<VideoListInfo>(eb.eventValue.ToString());
        if(videoinfo != null && videoinfo.data != null && videoinfo.data.Count > 0)
        {
            ServerEvent.GetPlayUrl(videoinfo.data[0].videoId,string.Empty,string.Empty);
        }
    }

    /// <summary>
    /// A nonzero state shows the server message and returns the screen to its idle layout. A
    /// missing address does the same with a fixed tip. Otherwise Prepare runs asynchronously and
    /// the prepareCompleted event calls Prepared.
    /// </summary>
    public void playUrlCallBack(EventBase eb)
    {
        VideoURLInfo urlinfo = JsonUtility.FromJson<VideoURLInfo>(eb.eventValue.ToString());
        if(urlinfo.state != 0)
        {
            Tips.Show(urlinfo.msg);
            ResetVideo();
            return;
        }
        if(urlinfo.data == null || urlinfo.data.Count == 0 || string.IsNullOrEmpty(urlinfo.data[0].playUrl))
        {
            // video url is null
             Tips.Show("未找到相应视频,请重试");
             ResetVideo();
             return ;
        }
        videoPlayer.url = urlinfo.data[0].playUrl;
        hideTime = maxhidTime;
        videoPlayer.Prepare();
    }
    System.Collections.IEnumerator Loadvideo(string url)
    {
        HttpDownLoad dl = new HttpDownLoad();
        dl.DownLoad(videoPlayer.url, ResourceURL.DataPath, null);
        yield break;
    }


    //显示全屏
    void SetFullscreen(bool isfull)
    {
        // The full-screen image reuses the player's render texture, so both screens show the same
        // frames. It is turned -90° about Z over 0.3 s. Its size is the parent's with width and
        // height swapped (a 1080×1920 parent gives 1920×1080), so after the turn it fills the
        // parent in landscape.
        if (isfull)
        {
            FullScreen.gameObject.SetActive(true);
            FullScreen.texture = videoPlayer.texture;
            FullScreen.gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
            iTween.RotateTo(FullScreen.gameObject, iTween.Hash("rotation", new Vector3(0, 0, -90), "time", 0.3f, "islocal", true));
            Vector2 parentsize = this.transform.parent.GetComponent<RectTransform>().sizeDelta;
            FullScreen.rectTransform.sizeDelta = new Vector2(parentsize.y, parentsize.x);
        }
        else
        {
            // SetActiveFalse is named as the tween's completion callback on this object.
            iTween.RotateTo(FullScreen.gameObject, iTween.Hash("rotation", Vector3.zero, "time", 0.1f, "islocal", true, "oncomplete", "SetActiveFalse", "oncompletetarget", gameObject));
            FullScreen.gameObject.SetActive(false);
        }
    }

    void SetActiveFalse() {
        FullScreen.gameObject.SetActive(false);
    }

    //切换状态
    void SetState(VideoState sta)
    {
        if (sta == VideoState.inited)
        {
            ResetVideo();
        }
        else if (sta == VideoState.wait)
        {
            waiticon.gameObject.SetActive(true);
            waiticon_full.gameObject.SetActive(true);
        }
        else if (sta == VideoState.play)
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            waiticon.gameObject.SetActive(false);
            waiticon_full.gameObject.SetActive(false);
            videoPlayer.Play();
            play.gameObject.SetActive(false);
            pause.gameObject.SetActive(true);
            full_play.gameObject.SetActive(false);
            full_pause.gameObject.SetActive(true);
            hideTime = maxhidTime;
        }
        else if (sta == VideoState.pause)
        {
            waiticon.gameObject.SetActive(false);
            waiticon_full.gameObject.SetActive(false);
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            play.gameObject.SetActive(true);
            pause.gameObject.SetActive(false);
            full_play.gameObject.SetActive(true);
            full_pause.gameObject.SetActive(false);
            videoPlayer.Pause();
            hideTime = maxhidTime;
        }
        else if (sta == VideoState.stop)
        {
            waiticon.gameObject.SetActive(false);
            waiticon_full.gameObject.SetActive(false);
            // Stop also goes through ResetVideo, but the final assignment below leaves state as
            // stop rather than inited.
            videoPlayer.Stop();
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            ResetVideo();
        }
        state = sta;
    }

    /// <summary>
    /// Returns the screen to its pre-play layout: black textures, full screen hidden, sliders and
    /// time label at zero over the last known duration, and start and back buttons shown. It does
    /// not stop the player itself.
    /// </summary>
    void ResetVideo()
    {
        state = VideoState.inited;
        MiniScreen.texture = blackTexture;
        FullScreen.texture = blackTexture;
        FullScreen.gameObject.SetActive(false);
        move_up.gameObject.SetActive(false);
        time_Count = 0;
        time_Current = 0;
        slider_video.value = 0;
        slider_full.value = 0;
        Text_time.text = SelfAdaptionTools.GetTimeStr(0) + "/" + maxtime;
        move_down.gameObject.SetActive(false);
        start.gameObject.SetActive(true);
        back.gameObject.SetActive(true);
        waiticon.gameObject.SetActive(false);
        waiticon_full.gameObject.SetActive(false);
        play.gameObject.SetActive(true);
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    private void Show()
    {
        Init();
    }

    /// <summary>
    /// A null info shows a dialog and changes nothing. Exercise and question buttons are enabled
    /// only for videos with stars above zero; Update grants the first star when the video finishes.
    /// </summary>
    public void Show(VideoInfo info)
    {
        if(info == null)
        {
            Dialog.Message("数据为空");
            return ;
        }
        Init();
        _videoInfo = info;
        text_title.text = info.Name;
        text_description.text = info.Description;
        ResetVideo();
        if(info.stars > 0)
        {
            answer.interactable = true;
            question.interactable = true;
        }
        else
        {
            answer.interactable = false;
            question.interactable = false;
        }
        ShowOtherList(info);
    }

    private void frameReady(UnityEngine.Video.VideoPlayer player, long index)
    {
        Debug.Log("frameReady");
    }
    /// <summary>
    /// Used as a resume point: if the player reaches its loop point while the screen is waiting,
    /// playback restarts through SetState(play).
    /// </summary>
    private void loopPointReached(UnityEngine.Video.VideoPlayer player)
    {
        Debug.Log("loopPointReached");
        if (state == VideoState.wait)
        {
            SetState(VideoState.play);
        }
    }
    /// <summary>
    /// After a slider seek the state is wait, so playback resumes. If pause was chosen while the
    /// seek was in flight, pause is re-applied so the player stays paused on the new frame.
    /// </summary>
    private void seekCompleted(UnityEngine.Video.VideoPlayer player)
    {
        Debug.Log("seekCompleted");
        if (state == VideoState.wait)
        {
            SetState(VideoState.play);
        }
        else if (state == VideoState.pause)
        {
            SetState(VideoState.pause);
        }
    }
    private void started(UnityEngine.Video.VideoPlayer player)
    { }
    private void errorReceived(UnityEngine.Video.VideoPlayer player, string msg)
    {
        Debug.Log("errorReceived=" + msg);
    }
    private void frameDropped(UnityEngine.Video.VideoPlayer player)
    {
        Debug.Log("frameDropped=");
    }
    /// <summary>
    /// Runs once the URL is prepared, starts playback and sizes both sliders to the frame count.
    /// Duration is frames divided by frame rate: 3000 frames at 25 fps gives 120 s, so minutes 2
    /// and seconds 0.
    /// </summary>
    private void Prepared(UnityEngine.Video.VideoPlayer player)
    {
        Debug.Log("Prepared!!!!!!!!!!!!!!!!!!!");
        SetState(VideoState.play);
        MiniScreen.texture = videoPlayer.texture;
        slider_video.maxValue = videoPlayer.frameCount;
        slider_full.maxValue = videoPlayer.frameCount;
        time = slider_video.maxValue / videoPlayer.frameRate;
        minutes = (int)time / 60;
        seconds = (int)time % 60;
        maxtime = SelfAdaptionTools.GetTimeStr(time);
    }

    /// <summary>
    /// Rebuilds the related-video list from same-chapter entries other than the current one. num
    /// starts at 1 and rises per added entry, so the loop breaks when num reaches 9, after the 8th
    /// entry.
    /// </summary>
    private void ShowOtherList(VideoInfo info)
    {
        Transform content_lessons = transform.Find("Scroll View/Content/Content_lessons");
        foreach (Transform item in content_lessons)
        {
            Destroy(item.gameObject);
        }
        int num = 1;
        foreach (var item in VideoList.datalist)
        {
            if (info.Chapter == item.Chapter&&info.ID!=item.ID)
            {
                // Copied into a per-iteration local so each button's closure opens its own video.
                // Clicking stops the player and re-runs Show, which rebuilds this list.
                VideoInfo meminfo = item;
                var obj = UIBase.Show("OtherVideo",content_lessons);
                obj.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
                 {
                     videoPlayer.Stop();
                     Show(meminfo);
                 });
                obj.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text = item.Name;
                num++;
                if(num>8){
                    break;
                }
            }
        }
        StartCoroutine(SelfAdaptionTools.UpdateSizeFitter(content_lessons.gameObject));
    }

    /// <summary>
    /// Rejects an empty Url field or an offline device. Otherwise it shows the spinner, requests
    /// the play address and hides the start overlay; real playback begins only when playUrlCallBack
    /// and Prepared follow.
    /// </summary>
    private void StartPlay()
    {
        if (_videoInfo != null && string.IsNullOrEmpty(_videoInfo.Url))
        {
            Tips.Show("视频地址错误");
            return;
        }
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Dialog.Message("无法连接服务器\n请检查网络");
            return ;
        }

        SetState(VideoState.wait);
        ServerEvent.GetPlayUrl(_videoInfo.Url, string.Empty, string.Empty);
        Debug.Log("11111111111111111111");
        videoPlayer.url = "http://www.quirksmode.org/html5/videos/big_buck_bunny.mp4";

        start.gameObject.SetActive(false);
        back.gameObject.SetActive(false);
        move_up.gameObject.SetActive(false);
        hideTime = maxhidTime;
        MiniScreen.texture = videoPlayer.texture;   
    }

    System.Collections.IEnumerator Prepare()
    {
        yield return new WaitForSeconds(0.5f);
        videoPlayer.Prepare();
    }

    /// <summary>
    /// Pauses rather than stops, hides this screen and brings back the bottom bar and video list
    /// when they exist.
    /// </summary>
    void Exit()
    {
        videoPlayer.Pause();
        this.gameObject.SetActive(false);
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        if (BottomBtn.Instance != null) {
            BottomBtn.Instance.gameObject.SetActive(true);
        }
        if (VideoList.instance != null) {
            VideoList.instance.gameObject.SetActive(true);
        }
    }

    void Update()
    {
        if (state == VideoState.inited)
        {

        }
        else if (state == VideoState.wait)
        {
            // The spinner turns 5° per frame, so its speed follows frame rate (300°/s at 60 fps).
            waiticon.transform.Rotate(0, 0, -5);
            waiticon_full.transform.Rotate(0, 0, -5);
        }
        else if (state == VideoState.play)
        {
            // Reaching the next-to-last frame counts as finished. A first viewing grants one star,
            // the exercise, question and matching list-item buttons are unlocked, and the screen
            // is reset.
            if (videoPlayer.isPlaying && videoPlayer.frame >= (long)videoPlayer.frameCount - 1)
            {
                Debug.Log("播放完成！");
                if (_videoInfo != null && _videoInfo.stars == 0)
                {
                    _videoInfo.stars = 1;
                }
                answer.interactable = true;
                question.interactable = true;
                foreach (var item in VideoListItem.list)
                {
                    if (item.info == _videoInfo)
                    {
                        item.dobtn.interactable = true;
                    }
                }
                SetState(VideoState.stop);
                ResetVideo();
            }
            else
            {
                if (videoPlayer.isPlaying && !isdown)
                {
                    slider_video.value = (int)videoPlayer.frame;
                    slider_full.value = (int)videoPlayer.frame;
                }
            }

        }
        else
        { }
        //UI
        if (move_down != null && (move_down.gameObject.activeSelf || full_move_down.gameObject.activeSelf))
        {
            if (state == VideoState.inited)
            {
                move_down.gameObject.SetActive(false);
                return;
            }
            if (hideTime > 0)
            {
                hideTime -= Time.deltaTime;
            }
            else
            {
                move_down.gameObject.SetActive(false);
                move_up.gameObject.SetActive(false);
                full_move_down.gameObject.SetActive(false);
                full_move_up.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// The label is read from the player's current time rather than from the slider value passed
    /// in. While a drag is held the label therefore still shows the playing position, formatted
    /// over the duration computed in Prepared.
    /// </summary>
    public void ChangeVideo(float value)
    {
        if (videoPlayer.isPrepared)
        {
            time = (float)videoPlayer.time;
            minutes = (int)time / 60;
            seconds = (int)time % 60;
            Text_time.text = SelfAdaptionTools.GetTimeStr(time) + "/" + maxtime;
        }
    }
}
