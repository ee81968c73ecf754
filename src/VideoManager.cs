/*
 * Runs one video page on top of an AVPro MediaPlayer. Show fills in the texts, resets playback and
 * asks the server for a play URL. The reply comes back through the GetPlayUrl dispatcher event in
 * playUrlCallBack, which opens the video. SetState applies each playback state to the player, both
 * panels and the start/back buttons. Update polls the player in wait and play: it retries or gives
 * up on loading, and marks a course video as watched near its end.
 */
using LuaFramework;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RenderHeads.Media.AVProVideo;
using UnityEngine.Events;
using System;
/// <summary>
/// The player, panels, state, timers and video data used below are not declared here and come from
/// VideoManagerBase.
/// </summary>
public class VideoManager : VideoManagerBase
{
    private bool autoplay;
    private Text text_title;
    private Text text_description;

    private Button answer;
    private Button question;

    private Button start;
    private Button back;
    private Button full;
    private Button min_back;

    private Button full_back;
    private Button full_full;
 

    /// <summary>
    /// The inherited inited flag makes this run once per instance, so listeners are not added again
    /// on each Show.
    /// </summary>
    public void Init()
    {
        if (inited)
        {
            return;
        }
        text_title = transform.Find("Scroll View/Content/Image_intro/title").GetComponent<Text>();
        text_description = transform.Find("Scroll View/Content/Image_intro/Text").GetComponent<Text>();
        mediaplayer = GetComponent<MediaPlayer>();
        minpanel = transform.Find("Scroll View/Content/Movie").GetComponent<VideoPanel>();
        minpanel.Init(this);
        fullpanel = transform.Find("Scroll View/fullsceen").GetComponent<VideoPanel>();
        fullpanel.Init(this);
        start = minpanel.transform.Find("play").GetComponent<Button>();
        back = minpanel.transform.Find("back").GetComponent<Button>();
        start.onClick.AddListener(() =>
        {
            if (mediaplayer.Control.CanPlay())
            {
                // Forcing state to replay makes SetState(play) rewind instead of calling Play;
                // Update then calls Play because the player is not playing.
                state = VideoState.replay;
                SetState(VideoState.play);
            }
            else {
                Debug.Log("waitforread");
                // An empty path means an error or reset cleared it, so the URL is requested again
                // before waiting.
                if (string.IsNullOrEmpty(mediaplayer.m_VideoPath) && _videoInfo != null)
                {
                    ServerEvent.GetPlayUrl(_videoInfo.ID, string.Empty, string.Empty);
                }
                SetState(VideoState.wait);
            }

        });

        back.onClick.AddListener(() =>
         {
             Exit();
         });

        answer = transform.Find("Scroll View/Content/Image/answer").GetComponent<Button>();
        answer.onClick.AddListener(()=> {
            SetState(VideoState.pause);
            var obj = UIBase.Show("DoExercise", AppManager.instance.FullScreen.transform);
            var tras = obj.transform.GetComponent<RectTransform>();
            // Zeroing anchored position and size delta makes the exercise view take exactly the
            // area its anchors give it.
            tras.anchoredPosition = Vector2.zero;
            tras.sizeDelta = Vector2.zero;
            var exercise = obj.AddComponent<DoExercise>();
            exercise.Init(_videoInfo.ID);
        });
        question = transform.Find("Scroll View/Content/Image/question").GetComponent<Button>();
        question.onClick.AddListener(()=> {

            var obj = (GameObject)UnityEngine.Object.Instantiate(ResourceManager1.Load("OpenQuestionBank"),  GameObject.Find("Canvas").transform);
            obj.transform.localScale = Vector3.one;
            LessionAction.Init();
            // The first lesson listing this video's ID keeps the popup; with no match the popup is
            // destroyed and a tip is shown.
            foreach (var lession in LessionAction.LessionList.list)
            {
                if (lession.VedioUnlock.Contains(_videoInfo.ID))
                {
                    SetState(VideoState.pause);
                    var questionStep = obj.AddComponent<QuestionBankStep>();
                    questionStep.Init(lession);
                    return;
                }
            }

            UnityEngine.Object.Destroy(obj);
            Tips.Show("没有相关题库",0);
        });
     

        full = minpanel.transform.Find("move_up/full").GetComponent<Button>();
        full.onClick.AddListener(() =>
        {
            SetFullscreen(true);

        });
        min_back = minpanel.transform.Find("move_up/back").GetComponent<Button>();
        min_back.onClick.AddListener(() =>
        {
            Exit();
        });


        full_back = fullpanel.transform.Find("move_up/back").GetComponent<Button>();
        full_back.onClick.AddListener(() =>
        {
            SetFullscreen(false);

        });
        full_full = fullpanel.transform.Find("move_up/full").GetComponent<Button>();
        full_full.onClick.AddListener(() =>
        {
            SetFullscreen(false);

        });

        // Player events and server URL replies both feed the state machine below.
        mediaplayer.Events.AddListener(OnVideoEvent);

        EventDispatcher.Instance().RegistEventListener(DispatcherEventName.GetPlayUrl, playUrlCallBack);

        inited = true;
    }

    public void OnVideoEvent(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode errorCode)
    {
        switch (et)
        {
            case MediaPlayerEvent.EventType.ReadyToPlay:
                Debug.Log("ReadyToPlay");
                break;
            case MediaPlayerEvent.EventType.Started:
                // Cleared once playback starts, so a later reload on this player does not start by
                // itself.
                mediaplayer.m_AutoStart = false;
                Debug.Log("Started");
                break;
            case MediaPlayerEvent.EventType.FirstFrameReady:
                Debug.Log("FirstFrameReady");
                break;
            case MediaPlayerEvent.EventType.FinishedPlaying:
                Debug.Log("FinishedPlaying");
                // Replay resets the UI but keeps the path, so the next press of play rewinds
                // instead of reloading.
                SetState(VideoState.replay);
                break;
            case MediaPlayerEvent.EventType.Stalled://缓冲
                Debug.Log("Stalled");
                break;
            case MediaPlayerEvent.EventType.Unstalled:
                Debug.Log("Unstalled");
                break;
            case MediaPlayerEvent.EventType.Error:
                // Clearing the path makes the start button request a fresh URL; a failure during
                // play drops back to wait so Update retries.
                mediaplayer.m_VideoPath = string.Empty;
                if (state == VideoState.play)
                {
                    SetState(VideoState.wait);
                }
                break;
        }

        Debug.Log("Event: " + et.ToString());
    }

    private void SetFullscreen(bool isfull)
    {
        if (isfull)
        {
            fullpanel.gameObject.SetActive(true);
            fullpanel.gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
            iTween.RotateTo(fullpanel.gameObject, iTween.Hash("rotation", new Vector3(0, 0, -90), "time", 0.3f, "islocal", true));
            var vector= AppManager.instance.FullScreen.transform.parent.GetComponent<RectTransform>().sizeDelta;
            // Width and height are swapped because the panel is turned -90° about z. A 1080×1920
            // parent gives a 1920×1080 panel that covers it once rotated.
            fullpanel.GetComponent<RectTransform>().sizeDelta = new Vector2(vector.y, vector.x);      }
        else
        {
            iTween.RotateTo(fullpanel.gameObject, iTween.Hash("rotation", Vector3.zero, "time", 0.1f, "islocal", true, "oncomplete", "SetActiveFalse", "oncompletetarget", this.gameObject));
            fullpanel.gameObject.SetActive(false);
        }
    }

    public void playUrlCallBack(EventBase eb)
    {
        // Replies that arrive while the page is hidden are ignored.
        if (!gameObject.activeSelf)
        {
            return;
        }

        var urlInfo = JsonUtility.FromJson<VideoURLInfo>(eb.eventValue.ToString());
        // Any nonzero state counts as a server failure: the message is shown and the path is
        // cleared.
        if (urlInfo.state != 0)
        {
            Tips.Show(urlInfo.msg, 0);
            ResetVideo(true);
            return;
        }
        if (urlInfo.data == null || urlInfo.data.Count == 0 || string.IsNullOrEmpty(urlInfo.data[0].playUrl))
        {
            Tips.Show("未找到相应视频,请重试", 0);
            ResetVideo(true);
            return;
        }

        // Kept so that Update can reopen this URL while waiting.
        videourl = urlInfo.data[0].playUrl;

        mediaplayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, videourl, autoplay);
        // With autoplay, wait lets Update switch to play once CanPlay holds; without it, the user
        // presses play.
        if (autoplay)
        {
            SetState(VideoState.wait);
        }
        // ResetVideo detaches both displays, so they are reattached whenever a video opens.
        minpanel.display._mediaPlayer = mediaplayer;
        fullpanel.display._mediaPlayer = mediaplayer;
        hideTime = maxhidTime;
    }

    public void Show(VideoInfo info, bool _autoplay = false)
    {
        if (info == null)
        {
            Dialog.Message("数据为空");
            return;
        }

        Main.formList.Add(gameObject);

        Init();
        _videoInfo = info;
        if (text_title != null)
        {
            text_title.text = info.Name;
        }
        if (text_description != null)
        {
            text_description.text = info.Description;
        }

        // Stops any previous video and clears its path before the new URL is requested.
        ResetVideo();

        // Exercises are enabled only for videos with stars; Update also enables them when a course
        // video is first watched.
        if (info.stars > 0)
        {
            answer.interactable = true;
            question.interactable = true;
        }
        else
        {
            answer.interactable = false;
            question.interactable = false;
        }

        autoplay = _autoplay;
      
        ServerEvent.GetPlayUrl(_videoInfo.ID, string.Empty, string.Empty);

        ShowOtherList(info);
    }
    private void ShowOtherList(VideoInfo info)
    {
        var tras = transform.Find("Scroll View/Content/Content_lessons");
        if (tras == null)
        {
            return;
        }
        foreach(Transform child in tras)
        {
            Destroy(child.gameObject);
        }
        // num starts at 1 and grows per button, so the loop stops after the eighth related video.
        int num = 1;
        foreach (var tmp in VideoList.datalist)
        {
         
            if (info.Chapter== tmp.Chapter && info.ID != tmp.ID)
            {
                VideoInfo videoInfo = tmp;
                var button = UIBase.Show("OtherVideo",tras);
                var btn = button.GetComponent<Button>();
                btn.onClick.AddListener(()=> {
                    Show(videoInfo);
                });

                var text = button.transform.Find("Text").GetComponent<Text>();
                text.text = tmp.Name;
                num++;
                if (num>8)
                {
                    break;
                }

            }


        }

        StartCoroutine(SelfAdaptionTools.UpdateSizeFitter(tras.gameObject));
    }

    public void SetState(VideoState sta)
    {
        Debug.Log("sta=" + sta);
        if (sta == VideoState.inited)
        {
            ResetVideo(true);
        }
        else if (sta == VideoState.wait)
        {
            // Both timers restart so Update's 2 s retry and 10 s give-up count from entering wait.
            waittime = 0;
            retrytime = 0;
            start.gameObject.SetActive(false);
            back.gameObject.SetActive(false);
            minpanel.SetState(sta);
            fullpanel.SetState(sta);
        }
        else if (sta == VideoState.play)
        {

            // Keeps the screen awake while playing; the other states return the system setting.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            minpanel.display._mediaPlayer = mediaplayer;
            fullpanel.display._mediaPlayer = mediaplayer;
            start.gameObject.SetActive(false);
            back.gameObject.SetActive(false);
            if (state == VideoState.replay)
            {
                mediaplayer.Control.Rewind();
            }
            else
            {
                mediaplayer.Play();
            }

            minpanel.SetState(sta);
            fullpanel.SetState(sta);

            hideTime = maxhidTime;
        }
        else if (sta == VideoState.replay)
        {
            SetFullscreen(false);
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            
            ResetVideo(false);
        }
        else if (sta == VideoState.pause)
        {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            mediaplayer.Pause();
            minpanel.SetState(sta);
            fullpanel.SetState(sta);
            start.gameObject.SetActive(false);
            back.gameObject.SetActive(false);
            hideTime = maxhidTime;
        }
        else if (sta == VideoState.stop)
        {
            minpanel.SetState(sta);
            fullpanel.SetState(sta);
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            ResetVideo(true);
        }
        // Assigned last, so the branches can still read the previous state, as play does for
        // replay. This also overrides the inited value that ResetVideo writes.
        state = sta;
    }

    /// <summary>
    /// Returns to the idle look: start and back shown, player stopped, URL forgotten and displays
    /// detached. cleanpath false keeps m_VideoPath, which the start button checks before requesting
    /// a URL.
    /// </summary>
    private void ResetVideo(bool cleanpath=true)
    {
        state = VideoState.inited;
        start.gameObject.SetActive(true);
        back.gameObject.SetActive(true);
        minpanel.SetState(VideoState.inited);
        fullpanel.SetState(VideoState.inited);
        mediaplayer.Stop();
        videourl = string.Empty;
        if (cleanpath)
        {
            mediaplayer.m_VideoPath = string.Empty;
        }
        mediaplayer.m_AutoStart = false;
        minpanel.display._mediaPlayer = null;
        fullpanel.display._mediaPlayer = null;
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    public void OnExitEvent() {
        Exit();
    }

    private void Exit()
    {
        Main.formList.Remove(gameObject);
        ResetVideo();
        gameObject.SetActive(false);
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        // Each is restored only when its instance is set.
        if (BottomBtn.Instance!=null)
        {
            BottomBtn.Instance.gameObject.SetActive(true);
        }
        if (VideoList.instance != null)
        {
            VideoList.instance.gameObject.SetActive(true);
        }
    }

    private void Start()
    {

    }

    private void Update()
    {
        if (state == VideoState.wait)
        {
            if (mediaplayer.Control.CanPlay())
            {

                retrytime = 0;
                waittime = 0;
                SetState(VideoState.play);
            }
            else
            {
                // Both timers grow every frame. Retries land near 2, 4, 6 and 8 s, and just past
                // 10 s the stop branch wins because it is tested first.
                waittime += Time.deltaTime;
                retrytime += Time.deltaTime;
                if (waittime > 10)
                {
                    SetState(VideoState.stop);
                    Tips.Show("当前网络状况不佳", 0);
                    waittime = 0;
                    retrytime = 0;
                }
                else if (retrytime > 2)
                {
                    // With no URL the server is asked again; with one, the player is reopened only
                    // if it holds a different path.
                    if (string.IsNullOrEmpty(videourl))
                    {
                        ServerEvent.GetPlayUrl(_videoInfo.ID, string.Empty, string.Empty);
                    }
                    else if (mediaplayer.m_VideoPath != videourl)
                    {
                        mediaplayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, videourl, autoplay);
                    }
                    retrytime = 0;
                }
            }


        }
        else if (state == VideoState.play)
        {

            // This is what starts playback after a rewind, and it resumes playback if it stops
            // without a state change.
            if (!mediaplayer.Control.IsPlaying())
            {
                mediaplayer.Play();
            }

            // Within 10 s of the end, e.g. past 290000 ms of a 300000 ms video, an unstarred
            // course video of type "1" is marked watched. Setting stars to 1 unlocks both buttons
            // and keeps this from firing again.
            if (mediaplayer.Control.GetCurrentTimeMs() > (mediaplayer.Info.GetDurationMs() - 10000)
              && _videoInfo != null && _videoInfo.stars == 0 && _videoInfo.CourseType == "1")
            {
                _videoInfo.stars = 1;
                answer.interactable = true;
                question.interactable = true;
                MainForm.instance.studyView.OnOpenedVideo();
                // The record is sent only when user data is cached.
                if (Cache.userData != null)
                {
                    ServerEvent.SaveVideoInfo(string.Empty, Cache.userData.data[0].userId, _videoInfo.ID, "0", "1");
                }
            }
        }

    }
}
