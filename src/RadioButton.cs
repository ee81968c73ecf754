/*
 * Keeps one child marked: Start wires each child's button to that child's index, and SetIndex
 * stores the index and shows only the On object under that child, hiding the rest. An index with
 * no child hides every marker.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 单选按钮组：子物体中的按钮只有一个处于选中状态（其子物体 On 显示）
/// </summary>
public class RadioButton : MonoBehaviour
{
    private int index;

    public int Index
    {
        get { return index; }
        set { SetIndex(value); }
    }

    void Start()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            int n = i;
            Button btn = transform.GetChild(i).GetComponent<Button>();
            if (btn != null)
            {
                btn.onClick.AddListener(() => SetIndex(n));
            }
        }
    }

    public void SetIndex(int i)
    {
        index = i;
        for (int j = 0; j < transform.childCount; j++)
        {
            Transform on = transform.GetChild(j).Find("On");
            if (on != null)
            {
                on.gameObject.SetActive(j == i);
            }
        }
    }
}
