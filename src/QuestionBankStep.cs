/*
 * Walks one lesson's steps: Init loads the step table, takes the lesson's steps and shows the
 * first in content. Each Next click hands the current step and a choice to StepAction.NextStep,
 * which shows what follows. When no next step comes back the Next button hides and, if the lesson
 * unlocks the main page's current video, its study view is told.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 题库：按课程步骤逐步显示，答题步骤按所选答案决定下一步，最后一步完成得到第三颗星
/// </summary>
public class QuestionBankStep : MonoBehaviour
{
    private Lession lession;
    private StepInfo current;
    private Transform content;
    private Button btn_next;

    public void Init(Lession les)
    {
        lession = les;
        Main.formList.Add(gameObject);
        content = transform.Find("Scroll View/Viewport/Content");
        transform.Find("Button_back").GetComponent<Button>().onClick.AddListener(OnExitEvent);
        btn_next = transform.Find("Button_next").GetComponent<Button>();
        btn_next.onClick.AddListener(OnNextClick);
        StepAction.Init();
        List<StepInfo> steps = new StepAction().GetLesson(les.ID);
        // An empty lesson only shows a tip; no step is shown.
        if (steps.Count == 0)
        {
            Tips.Show("没有相关题库", 0f);
            return;
        }
        current = steps[0];
        StepAction.ShowStep(current, content);
    }

    void OnNextClick()
    {
        // Non-answer steps pass the placeholder "X"; answer steps need a ticked option first.
        string choice = "X";
        if ((StepType)current.StepType == StepType.答题)
        {
            choice = Chosen();
            if (choice == null)
            {
                Tips.Show("请选择答案");
                return;
            }
        }
        StepInfo next = StepAction.NextStep(current, content, choice);
        if (next != null)
        {
            current = next;
            return;
        }
        btn_next.gameObject.SetActive(false);
        Tips.Show("题库完成");
        // The bank counts for the current main-page video only if the lesson lists it in
        // VedioUnlock.
        if (MainForm.instance != null && lession.VedioUnlock.Contains(MainForm.instance.nowVideoInfo.ID))
        {
            MainForm.instance.studyView.OnExpanded();
        }
    }

    /// <summary>
    /// 最后一道题中选中的选项字母，没选为 null
    /// </summary>
    string Chosen()
    {
        // Searches only the newest child of content; the first option with a ticked Toggle gives
        // its label text.
        Transform item = content.GetChild(content.childCount - 1);
        foreach (Transform option in item)
        {
            Toggle tog = option.GetComponentInChildren<Toggle>();
            if (tog != null && tog.isOn)
            {
                return option.Find("toggle_option/Text").GetComponent<Text>().text;
            }
        }
        return null;
    }

    public void OnExitEvent()
    {
        Main.formList.Remove(gameObject);
        Destroy(gameObject);
    }
}
