/*
 * Shows one choice question: it fills the stem and its number, then adds a row for each non-empty
 * option, keeping each row's letter in letters at the same position as the row in items.
 * ShowAnswer acts on the first pick only: it marks the row whose letter equals Answer as right and
 * the picked row, if different, as wrong, locks every row and tells the parent exercise this
 * question is done.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 选择题：选项为 RadioItemView，选中后显示对错
/// </summary>
public class ChoiceQuestion : MonoBehaviour
{
    public Question question;
    private List<RadioItemView> items = new List<RadioItemView>();
    private List<string> letters = new List<string>();
    private bool answered;

    public void Show(Question q, int number)
    {
        question = q;
        Text text_question = transform.Find("Text").GetComponent<Text>();
        text_question.text = q.question;
        text_question.transform.Find("ExerciseNumber/Text").GetComponent<Text>().text = number.ToString();
        text_question.transform.Find("ExerciseNumber/Text_type").GetComponent<Text>().text = "选择题";
        string[] options = { q.A, q.B, q.C, q.D, q.E, q.F };
        for (int i = 0; i < options.Length; i++)
        {
            if (string.IsNullOrEmpty(options[i]))
            {
                continue;
            }
            GameObject go = Instantiate(ResourceManager1.Load("DoExercise/Item_xuanze"), transform.Find("Content")) as GameObject;
            RadioItemView item = go.AddComponent<RadioItemView>();
            // The letter follows the option index, not the row count: with B empty, the C text is
            // still labeled C.
            letters.Add(((Option)i).ToString());
            item.Show(letters[letters.Count - 1] + "." + options[i]);
            items.Add(item);
        }
    }

    public void ShowAnswer(RadioItemView item)
    {
        if (answered)
        {
            return;
        }
        answered = true;
        for (int i = 0; i < items.Count; i++)
        {
            if (letters[i] == question.Answer)
            {
                items[i].text.text = "正确";
            }
            else if (items[i] == item)
            {
                items[i].text.text = "错误";
            }
            items[i].btn.interactable = false;
        }
        GetComponentInParent<DoExercise>().SubtractWrongTopic(question);
    }
}
