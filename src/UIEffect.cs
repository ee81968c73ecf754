/*
 * Plays a flipbook animation on the RawImage of the same object, using one texture split into an x
 * by y grid of frames. Update runs Init once a texture is assigned. After that it advances to the
 * next of count frames every detal seconds and moves uvRect to that grid cell.
 */
using UnityEngine;
using UnityEngine.UI;
/*
 * 播放单一纹理的动画效果
 * */
public class UIEffect : MonoBehaviour {
    public Texture2D textrue;
    public int x = 1;
    public int y = 1;
    public int count = 1;
    public float detal = 0.1f;

    private float time;
    private int index;
    private RawImage image;
    private bool inited = false;
    public static void Show() {
    }


    // Use this for initialization
    void Start() {

    }

    void Init() {
        if (inited) {
            return;
        }
        if (image == null) {
            image = GetComponent<RawImage>();
        }
        
        // Setup happens only while the RawImage has no texture yet; the display is then sized to
        // one grid cell.
        if (image.texture == null) {
            index = 0;
            image.texture = textrue;
            image.rectTransform.sizeDelta = new Vector2(textrue.width / x, textrue.height / y);
            image.uvRect = new Rect(index % x, index / y, 1.0f / x, 1.0f / y);
            time = Time.realtimeSinceStartup;
        }
        inited = true;
    }

    // Update is called once per frame
    void Update() {
        if (textrue != null) {
            Init();
            // Real time is used, so the animation keeps running when Time.timeScale is zero.
            if (Time.realtimeSinceStartup - time > detal) {
                image.texture = textrue;
                time = Time.realtimeSinceStartup;
                index++;
                if (index >= count) {
                    index = 0;
                }
                float x1 = 1.0f / x;
                float y1 = 1.0f / y;
                // Frames run left to right, then upward in UV space; with x and y both 4, index 5
                // gives column 1 and row 1, an offset of (0.25, 0.25).
                image.uvRect = new Rect(index % x * x1, index / x * y1, x1, y1);
            }
        }
        
    }
}
