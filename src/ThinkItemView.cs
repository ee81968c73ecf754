/*
 * One think-question option that appears on a timer: Show stores the text and times and blanks the
 * label, and StartTime starts a coroutine that waits hideTime, shows the text, waits showTime,
 * then asks the parent ThinkQuestion to start option index+1.
 */
using System.Collections;
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// 思考题的一个选项：隐藏 hideTime 秒后显示，再过 showTime 秒轮到下一个选项
/// </summary>
public class ThinkItemView : MonoBehaviour
{
    private Text text;
    private string content;
    private float hideTime;
    private float showTime;
    private int index;

    void Awake()
    {
        text = transform.Find("Text").GetComponent<Text>();
    }

    public void Show(string c, float hide, int i, float show)
    {
        content = c;
        hideTime = hide;
        index = i;
        showTime = show;
        text.text = string.Empty;
    }

    public void StartTime()
    {
        StartCoroutine(Timing());
    }

    IEnumerator Timing()
    {
        yield return new WaitForSeconds(hideTime);
        text.text = content;
        yield return new WaitForSeconds(showTime);
        GetComponentInParent<ThinkQuestion>().NextOption(index + 1);
    }
}
