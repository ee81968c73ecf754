/*
 * Lists one video's exercises: Init loads the question table, adds a think view for each Type 2
 * question and a choice view for the rest, numbered from 1, and keeps every one in wrongTopics.
 * Views report through SubtractWrongTopic when done; the last report shows a tip and, if the main
 * page is on this video, marks the study view. The window joins Main.formList, so the back key
 * closes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 练习：视频的选择题和思考题，全部做完得到第二颗星
/// </summary>
public class DoExercise : MonoBehaviour
{
    public string videoId;
    private Transform content;
    /// <summary>
    /// 还没做完的题
    /// </summary>
    private List<Question> wrongTopics = new List<Question>();

    public void Init(string id)
    {
        videoId = id;
        Main.formList.Add(gameObject);
        content = transform.Find("Scroll View/Viewport/Content");
        transform.Find("Button_back").GetComponent<Button>().onClick.AddListener(OnExitEvent);
        QuestionAction.Init();
        int number = 0;
        foreach (Question q in QuestionAction.questionList.list)
        {
            if (q.VideoID != videoId)
            {
                continue;
            }
            number++;
            wrongTopics.Add(q);
            if (q.Type == 2)
            {
                GameObject go = Instantiate(ResourceManager1.Load("DoExercise/Question_sikao"), content) as GameObject;
                go.AddComponent<ThinkQuestion>().Show(q, number);
            }
            else
            {
                GameObject go = Instantiate(ResourceManager1.Load("DoExercise/Question_xuanze"), content) as GameObject;
                go.AddComponent<ChoiceQuestion>().Show(q, number);
            }
        }
        StartCoroutine(SelfAdaptionHeight());
    }

    public IEnumerator SelfAdaptionHeight()
    {
        return SelfAdaptionTools.UpdateSizeFitter(content.gameObject);
    }

    /// <summary>
    /// 一道题做完（选择题已作答，思考题已显示答案）
    /// </summary>
    public void SubtractWrongTopic(Question question)
    {
        // Goes on only when this call removed the last question: a duplicate or unknown question,
        // or any still left, returns here, so completion fires once. A video with no questions
        // never reaches completion.
        if (!wrongTopics.Remove(question) || wrongTopics.Count > 0)
        {
            return;
        }
        Tips.Show("练习完成");
        if (MainForm.instance != null && MainForm.instance.nowVideoInfo.ID == videoId)
        {
            MainForm.instance.studyView.OnExercised();
        }
    }

    public void OnExitEvent()
    {
        Main.formList.Remove(gameObject);
        Destroy(gameObject);
    }
}
