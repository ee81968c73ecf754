/*
 * Keeps one video view in step with the player state: Init finds the wait icon and the two buttons
 * and makes them ask the VideoManager to play or pause; SetState shows wait only while waiting,
 * play only when paused and pause only when playing. Init must come first.
 */
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 视频画面（小屏或全屏）：等待图标，播放中显示暂停按钮，暂停时显示播放按钮
/// </summary>
public class VideoPanel : MonoBehaviour
{
    public DisplayUGUI display;
    private GameObject wait;
    private Button play;
    private Button pause;

    public void Init(VideoManager vm)
    {
        display = GetComponent<DisplayUGUI>();
        wait = transform.Find("wait").gameObject;
        play = transform.Find("move_down/play").GetComponent<Button>();
        pause = transform.Find("move_down/pause").GetComponent<Button>();
        play.onClick.AddListener(() => vm.SetState(VideoState.play));
        pause.onClick.AddListener(() => vm.SetState(VideoState.pause));
    }

    public void SetState(VideoState state)
    {
        wait.SetActive(state == VideoState.wait);
        play.gameObject.SetActive(state == VideoState.pause);
        pause.gameObject.SetActive(state == VideoState.play);
    }
}
