/*
 * Drives a timed thinking-question card. Awake locates the child UI parts, and Show fills in the
 * text and spawns one ThinkItemView per non-empty option A–F. The start button reveals the content
 * and calls NextOption(1), which starts the first option's countdown. Once NextOption is given an
 * index beyond the last option, Update accumulates time until question.AnswerTime.
 * OnShowAnswerController then replaces the options with the answer explanation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ThinkQuestion : MonoBehaviour
{
    public Question question;

    public Text text_question;
    /// <summary>
    /// 题号
    /// </summary>
    public Text text_ExerciseNumber;
    /// <summary>
    /// 试题类型
    /// </summary>
    public Text text_type;

    public GameObject content;

    public GameObject showanswer;

    /// <summary>
    /// 思考题的每个选项
    /// </summary>
    public List<ThinkItemView> List_Item;
    /// <summary>
    /// 查看答案按钮
    /// </summary>
    public Button btn_show;

    public Button btn_start;
    /// <summary>
    /// 思考时间的本地变量
    /// </summary>
    public float time;
    /// <summary>
    /// 是否要开始计时思考时间（所有选项时间结束之后）
    /// </summary>
    public bool isStartCounting;

    public ThinkItemView nowTV;

    private void Awake()
    {
        isStartCounting = false;
        time = 0.0f;
        // Each Find path must match the prefab hierarchy; a missing child makes the GetComponent
        // call throw.
        text_question = transform.Find("Text").GetComponent<Text>();
        text_ExerciseNumber = text_question.transform.Find("ExerciseNumber/Text").GetComponent<Text>();
        text_type = text_question.transform.Find("ExerciseNumber/Text_type").GetComponent<Text>();
        content = transform.Find("Conrent_sk").gameObject;
        showanswer = transform.Find("ShowAnswer").gameObject;
        btn_show = transform.Find("ShowAnswer").GetComponent<Button>();
        btn_start = transform.Find("Button_start").GetComponent<Button>();
    }

    void Start()
    {
        // Options and the answer button stay hidden until the start button is clicked.
        content.SetActive(false);
        showanswer.SetActive(false);

        btn_show.onClick.AddListener(OnShowAnswerController);
        btn_start.onClick.AddListener(OnStartClick);      
    }
    /// <summary>
    /// 初始化
    /// </summary>
    public void Show(Question qt,int i)
    {
        text_type.text = "思考题";//设置为思考题
        question = qt;
        text_question.text = qt.question;

        text_ExerciseNumber.text = i.ToString();
        // The number passed to item.Show is the option's letter position. List_Item order instead
        // follows creation, so with A empty and B set, B sits at List_Item index 0 and is started
        // by NextOption(1).
        if (qt.A != string.Empty)
        {
            ThinkItemView item = ItemInit();
            item.Show(question.A,question.OptionHideTime1,1,question.OptionShowTime1);
        }
        if (qt.B != string.Empty)
        {
            ThinkItemView item = ItemInit();
            item.Show(question.B, question.OptionHideTime2, 2, question.OptionShowTime2);
        }
        if (qt.C != string.Empty)
        {
            ThinkItemView item = ItemInit();
            item.Show(question.C, question.OptionHideTime3, 3, question.OptionShowTime3);
        }
        if (qt.D != string.Empty)
        {
            ThinkItemView item = ItemInit();
            item.Show(question.D, question.OptionHideTime4, 4, question.OptionShowTime4);
        }
        if (qt.E != string.Empty)
        {
            ThinkItemView item = ItemInit();
           item.Show(question.E, question.OptionHideTime5, 5, question.OptionShowTime5);
        }
        if (qt.F != string.Empty)
        {
            ThinkItemView item = ItemInit();
            item.Show(question.F, question.OptionHideTime6, 6, question.OptionShowTime6);
        }

    }
    /// <summary>
    /// 为思考题的每个选项附加组件
    /// </summary>
    public ThinkItemView ItemInit()
    {
        // Each item is parented under content, so the card's layout includes it.
        GameObject obj = (GameObject)Instantiate(ResourceManager1.Load("DoExercise/Item_sikao"),content.transform);
         //初始化
        List_Item.Add(obj.AddComponent<ThinkItemView>());
        // Returns the component just added.
        return List_Item[List_Item.Count - 1];
    }

    /// <summary>
    /// 开始做题
    /// </summary>
    public void StartAnswer()
    {
        NextOption(1);
    }

    /// <summary>
    /// 查看答案按钮控制
    /// </summary>
    public void OnShowAnswerController()
    {
        //中断思考（不管是被手动调用还是倒计时结束。）
        isStartCounting = false; 
        // Clearing the flag stops Update from calling this again.
        time = 0.0f;

        // The option objects are destroyed, but List_Item keeps its entries.
        foreach (ThinkItemView item in List_Item)
        {
            Destroy(item.gameObject);
        }
        Destroy(showanswer);

        //为答案附加组件
        GameObject obj = (GameObject)Instantiate(ResourceManager1.Load("DoExercise/Answer_sikao"),content.transform);
        obj.transform.localScale = Vector3.one;
        obj.transform.Find("Scroll View/Viewport/Text_Content").GetComponent<Text>().text = question.AnswerParse;
        // Both this card and the DoExercise found above transform.parent.parent refresh their
        // layout, so their heights follow the new answer text.
        StartCoroutine(SelfAdaptionHeight());
        StartCoroutine(transform.parent.parent.GetComponentInParent<DoExercise>().SelfAdaptionHeight());
        // Passes the question to SubtractWrongTopic on the DoExercise instance under AppManager's
        // FullScreen.
        AppManager.instance.FullScreen.transform.Find("DoExercise(Clone)").GetComponent<DoExercise>().SubtractWrongTopic(question);    
    }

    public void NextOption(int indext)
    {
        // NextOption takes a 1-based index. With three items, NextOption(4) starts the thinking
        // timer instead of an option countdown.
        if (indext > List_Item.Count) //说明所有的选项已经时间完了，现在该开始计时思考题目了
        {
            isStartCounting = true;   
        }
        else
        {
            nowTV = List_Item[indext - 1];
            nowTV.StartTime();//可以继续进行倒计时
        }     
    }
    private void Update()
    {
        if(isStartCounting)
        {
            time += Time.deltaTime;
            // Time.deltaTime is summed, so AnswerTime is measured in seconds of frame time.
            if(time >= question.AnswerTime)
            {
                OnShowAnswerController();
                isStartCounting = false;
                time = 0.0f;             
            }
        }
    }
    /// <summary>
    /// 显示第一道测试题
    /// </summary>
    public void OnStartClick()
    {
        content.SetActive(true);
        showanswer.SetActive(true);
        StartCoroutine(SelfAdaptionHeight());

        // The start button is destroyed, so the start sequence runs only once.
        Destroy(btn_start.gameObject);

        StartAnswer();
    }
    IEnumerator SelfAdaptionHeight()
    {
        // Waits one frame so the newly activated children exist in the layout before the fitter is
        // toggled.
        yield return null;
        gameObject.GetComponent<ContentSizeFitter>().enabled = false;
        gameObject.GetComponent<ContentSizeFitter>().enabled = true;
    }
}
