/*
 * A choice-button view. Show looks up its own child components and puts the option text on the
 * button. A frame later it grows the button to fit long text, and on click the button reports
 * itself to the nearest ChoiceQuestion among its parents.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// 单选按钮类
/// </summary>
public class RadioItemView:MonoBehaviour
{
    private string content;//显示按钮内容
    public Button btn;//按钮组件
    public Text text_content;//文本组件
    public Text text;
    public Image image;
    public RectTransform rtf;//文本框组件


    /// <summary>
    /// 显示方法
    /// </summary>
    /// <param name="c"></param>
    public void Show(string c)//方法入口
    {
        // Init must run first because it fills the component fields that the following lines use.
        Init();
        content = c;//单选按钮内容
        text.text = string.Empty;
        text_content.text = content;//按钮上的文本
        StartCoroutine(SelfAdaptionHeight());//修改框大小
        btn.onClick.AddListener(OnBtnClick);
    }

    /// <summary>
    /// 初始化
    /// </summary>
    void Init()
    {
        btn = GetComponent<Button>();
        text_content = transform.Find("Text").GetComponent<Text>();
        image = transform.Find("Image").GetComponent<Image>();
        text = image.transform.Find("Text").GetComponent<Text>();
        rtf = GetComponent<RectTransform>();
    }

    /// <summary>
    /// 按钮的点击事件
    /// </summary>
    public void OnBtnClick()
    {
        GetComponentInParent<ChoiceQuestion>().ShowAnswer(this);//通知父图层 选中之后改变颜色
    }

    /// <summary>
    /// 自适应高度方法
    /// </summary>
    /// <returns></returns>
    IEnumerator SelfAdaptionHeight()
    {
        // Waiting one frame lets the Text lay out, so its rect height reflects the wrapped
        // content. For example, a text 120 high makes the button 170 high, while a text of 88 or
        // less keeps the current size.
        yield return null;
        if (text_content.rectTransform.rect.height > 88)
        {
            rtf.sizeDelta = new Vector2(rtf.sizeDelta.x, text_content.rectTransform.rect.height+50f);
        }
    }
}
