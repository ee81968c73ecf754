/*
 * Shows or hides every child of this object together, starting hidden; clicking Button_set hides
 * the menu again and opens a Set window on the full-screen layer.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 练习页的菜单：ShowBtns 显示或隐藏菜单按钮，Button_set 打开设置
/// </summary>
public class ButtonMenu : MonoBehaviour
{
    public bool isShow;

    void Start()
    {
        transform.Find("Button_set").GetComponent<Button>().onClick.AddListener(() =>
        {
            ShowBtns();
            UIBase.Show("Set", AppManager.instance.FullScreen.transform).AddComponent<Set>();
        });
        SetShow(false);
    }

    public void ShowBtns()
    {
        SetShow(!isShow);
    }

    private void SetShow(bool show)
    {
        isShow = show;
        foreach (Transform btn in transform)
        {
            btn.gameObject.SetActive(show);
        }
    }
}
