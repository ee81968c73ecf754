using UnityEngine;
using RenderHeads.Media.AVProVideo;

public class VideoManagerBase : MonoBehaviour {

    //State
    public MediaPlayer mediaplayer;
    //VideoPanel
    public VideoPanel minpanel;
    public VideoPanel fullpanel;
    public VideoState state;

    public VideoInfo _videoInfo;

    public bool inited;
    public float waittime;
    public float retrytime;

    //Video
    public string videourl = string.Empty;

    public float hideTime = 10f;
    public float maxhidTime = 10f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
}
