/*
 * Shows a popup message using the "tips" object created by UIBase.Show. With a positive time, it
 * only sets the text and destroys the object after that many seconds. Otherwise it attaches a Tips
 * component that moves the popup upward each frame, fades it out, and destroys it once its local y
 * reaches 200.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Tips : MonoBehaviour
{
    /// <summary>
    /// 高度k    最大偏移量：+100~-100
    /// </summary>
    private const float Max_y = 200f;
    Image form;
    Text msgtext;


    public static void Show(string msg, float time = 0)
    { 
        UnityEngine.Debug.Log("msg=" + msg);
        GameObject current = UIBase.Show("tips");
        // This path adds no Tips component, so the popup neither moves nor fades.
        if (time>0)
        {
            current.transform.Find("Text").GetComponent<Text>().text = msg;
            Destroy(current, time);
            return;
        }
        Tips t = current.AddComponent<Tips>();
        t.form = current.GetComponent<Image>();
        t.msgtext = current.transform.Find("Text").GetComponent<Text>();
        t.msgtext.text = msg;
    }
    void Start()
    {
    }
    void Update()
    {
        if (form != null && form.gameObject != null)
        {
            if (form.gameObject.transform.localPosition.y < Max_y)
            {
                // Between y 100 and 200, percent = 200 − y falls from 100 to 0. At y 150, percent
                // is 50: the background alpha is 50/255, the text alpha is 0.5, and the step is 2
                // − 0.25 = 1.75.
                if (form.gameObject.transform.localPosition.y > 100)
                {
                    float percent = Max_y - form.gameObject.transform.localPosition.y;//0~100
                    form.color = new Color(0, 0, 0, percent / 255);
                    msgtext.color = new Color(1, 1, 1, percent / 100);
                    form.gameObject.transform.localPosition += new Vector3(0, 2f - (percent / Max_y), 0);

                }
                else
                {
                    // Below 100 it rises a fixed 1.5 units per frame. Movement is per frame, so
                    // its speed follows the frame rate.
                    form.gameObject.transform.localPosition += new Vector3(0, 1.5f, 0);
                }
             
            }
            else
            {
                Destroy(this.gameObject);
            }
        }
    }
}
