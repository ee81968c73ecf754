/*
 * Shows the version message after an update: Show builds the panel once, keeps it in a static
 * field, fills its text from CheckUpdate.versionmsg, and lets clicking the panel or its inner
 * button destroy it.
 */
using UnityEngine;
using UnityEngine.UI;
public class NewMessage : MonoBehaviour
{

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    //弹出版本的确认信息，就是更新成功之后弹出信息
    private static UnityEngine.GameObject form = null;
    public static void Show()
    {
        // Unity's null check is also true once the panel has been destroyed, so the next call
        // builds a new one.
        if (form == null)
        {
            form = UIBase.Show("NewMessage");
            form.AddComponent<NewMessage>();
        }
        RectTransform rt = form.GetComponent<RectTransform>();
        rt.anchoredPosition = Vector2.zero;
        rt.sizeDelta = Vector2.zero;
        Text versionmsg = form.transform.Find("Image (1)/content/Text").GetComponent<Text>();
        versionmsg.text = CheckUpdate.versionmsg;
        form.GetComponent<Button>().onClick.AddListener(() => { Destroy(form); });//添加事件
        form.transform.Find("Image (1)/Button").GetComponent<Button>().onClick.AddListener(() => { Destroy(form); });
    }

}
