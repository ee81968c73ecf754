/*
 * Builds a horizontal strip of numbered course buttons, one per entry in MainForm.videolist, and
 * keeps the selected button centred under a fixed point. Init fills the strip and styles each
 * button. AgainInit shows each course's stars and, a frame later, selects the first course with
 * the fewest stars through OnButtonClick. A click highlights that button, restyles the previous
 * one, tweens the content so the button sits at originPoint, and switches the ScrollRect to
 * Unrestricted. Update then watches the content's local x against bounds that GetRectWidth
 * measures: it returns to Elastic once inside them and snaps back when past the outer limits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CoursesScrollView : MonoBehaviour
{
    public ScrollRect scrollView;
    public GameObject content;
    public RectTransform rect;

    /// <summary>
    /// GetRectWidth overwrites these four bounds one frame after Init, from the measured content
    /// width; the elastic pair always lies 476 units inside the unrestricted pair.
    /// </summary>
    public float x_Elastic_Max;//弹性限制及最大值
    public float x_Elastic_Min;//弹性限制及最小值
    public float x_Unrestricted_Max;//完全约束最大值
    public float x_Unrestricted_Min;//最小值

    public List<Button> btnList;

    /// <summary>
    /// Index into btnList and MainForm.videolist of the selected course; -1 means nothing is
    /// selected yet, and OnButtonClick then skips restyling a previous button.
    /// </summary>
    public int nowBtnIndex = -1;

    /// <summary>
    /// World position captured on the first Init; OnButtonClick moves each clicked button's x onto
    /// this point.
    /// </summary>
    public Vector3 originPoint;

    public Button nowBtn;

    /// <summary>
    /// Index 0 becomes each button's own background and index 1 the overlay image that fades in on
    /// selection; the first Init fills both.
    /// </summary>
    public List<Sprite> spriteList = new List<Sprite>();//0.令牌已学 1.已学选中灰色小点
    public bool inited;

    public Color c_y_x_img;
    public Color c_y_x_outline;
    public Color c_y_x_shadow;
    public Color c_y_img;
    public Color c_y_outline;
    public Color c_y_shadow;

    public const int FONT_SIZE_W = 52;
    public const int FONT_SIZE_X = 60;

    /// <summary>
    /// True while the centring tween from OnButtonClick runs; it keeps MonitoringScrollView from
    /// switching back to Elastic mid-tween.
    /// </summary>
    public bool itemIsMove;

    private void Start()
    {
    }

    /// <summary>
    /// Before any selection exists it only records the index whose ID matches (the last one if IDs
    /// repeat) and returns without touching stars; afterwards it shows _info.stars on the currently
    /// selected button, whichever course _info is.
    /// </summary>
    public void ChangeThisView(VideoInfo _info)
    {
        if (nowBtnIndex == -1)
        {
            for (int i = 0; i < MainForm.videolist.Count; i++)
            {
                if (_info.ID == MainForm.videolist[i].ID)
                {
                    nowBtnIndex = i;
                }
            }
            return;
        }

        StartStars(btnList[nowBtnIndex], _info.stars);
    }

    /// <summary>
    /// Maps a count to the three star objects: 1 shows the centre, 2 left and right, 3 all, 0 none;
    /// any other value leaves them as they were.
    /// </summary>
    public void StartStars(Button btn, int i)
    {
        Transform star = btn.transform.Find("Stars");
        GameObject centre = star.Find("Star_centre").gameObject;
        GameObject left = star.Find("Star_left").gameObject;
        GameObject right = star.Find("Star_right").gameObject;

        if (i == 1)
        {
            centre.SetActive(true);
            left.SetActive(false);
            right.SetActive(false);
        }
        else if (i == 2)
        {
            centre.SetActive(false);
            left.SetActive(true);
            right.SetActive(true);
        }
        else if (i == 3)
        {
            centre.SetActive(true);
            left.SetActive(true);
            right.SetActive(true);
        }
        else if (i == 0)
        {
            centre.SetActive(false);
            left.SetActive(false);
            right.SetActive(false);
        }
    }

    /// <summary>
    /// The first call caches sprites, colours and components; every call rebuilds the buttons from
    /// MainForm.videolist.
    /// </summary>
    public void Init()
    {
        if (!inited)
        {
            spriteList.Add(Resources.Load("UI/令牌已学", typeof(Sprite)) as Sprite);
            spriteList.Add(Resources.Load("UI/已学选中", typeof(Sprite)) as Sprite);

            c_y_x_img = new Color(1f, 0.92941177f, 0.654902f);
            c_y_x_outline = new Color(0.5019608f, 0.22745098f, 0.0627451f);
            c_y_x_shadow = new Color(0.33333334f, 0.07450981f, 0.03137255f, 89 / 255f);

            c_y_img = new Color(0.8745098f, 0.7490196f, 0.27058825f);
            c_y_outline = new Color(0.4392157f, 0.14509805f, 0.05882353f);
            c_y_shadow = new Color(98 / 255f, 50 / 255f, 20 / 255f, 89 / 255f);

            scrollView = this.GetComponent<ScrollRect>();
            content = scrollView.transform.Find("Content").gameObject;
            rect = content.GetComponent<RectTransform>();

            // Runs only on the first Init; if the view's local y is not 0 then, originPoint stays
            // the zero vector.
            if (scrollView.transform.localPosition.y == 0)
            {
                originPoint = scrollView.transform.position;
            }

            if (content == null)
            {
                content = scrollView.transform.Find("Content").gameObject;
                rect = content.GetComponent<RectTransform>();
            }
            // Layout components are switched on so the new buttons are arranged and the content
            // resized to fit them, which GetRectWidth later reads.
            content.GetComponent<HorizontalLayoutGroup>().enabled = true;
            content.GetComponent<ContentSizeFitter>().enabled = true;
            inited = true;
        }

        if (content.transform.childCount > 0)
        {
            //删除子物体
            for (int i = 0; i < content.transform.childCount; i++)
            {
                // Destroy takes effect only at the end of the frame, so childCount stays the same
                // through this loop and every old child is reached.
                Destroy(content.transform.GetChild(i).gameObject);
            }
        }

        btnList.Clear();

        for (int i = 0; i < MainForm.videolist.Count; i++)
        {
            GameObject item = Instantiate(ResourceManager1.Load("Courses_Button"), content.transform) as GameObject;
            Button btn = item.GetComponent<Button>();
            if (btn)
            {
                Text text = btn.transform.Find("Text").GetComponent<Text>();
                Image img = btn.transform.Find("Image").GetComponent<Image>();
                btn.GetComponent<Image>().sprite = spriteList[0];
                img.sprite = spriteList[1];

                // Applies the unselected colours; the font size is set again below from the
                // numeral's length.
                ChangeTextColor(text, CoursesItemType.Y);

                btnList.Add(btn);
                // btnList already holds this button at index i, which ButtonAddEvent reads.
                ButtonAddEvent(i);

                // The selection overlay starts fully transparent; OnButtonClick fades it in.
                img.color = new Color(1, 1, 1, 0);

                string txt = GetChinese((i+1).ToString());
                text.text = txt;

                if (txt.Length == 1)
                {
                    text.fontSize = FONT_SIZE_W;
                }
                else if (txt.Length == 2)
                {
                    text.fontSize = 42;
                }
                else if (txt.Length == 3)
                {
                    text.fontSize = 32;
                }
                else
                {
                    text.fontSize = 30;
                }
            }
        }

        AgainInit();

        // Waits a frame so the layout has sized the content before the scroll bounds are computed.
        StartCoroutine(GetRectWidth());
    }

    //再次初始化，刷新界面
    public void AgainInit()
    {
        int index = 0;

        for (int i = 0; i < MainForm.videolist.Count; i++)
        {
            if(i==0)
            {
                index = 0;
            }
            else
            {
                // Strict < keeps the earliest course among ties, so stars 3, 1, 0, 0 pick index 2.
                if(MainForm.videolist[i].stars< MainForm.videolist[index].stars)
                {
                    index = i;
                }
            }

            StartStars(btnList[i], MainForm.videolist[i].stars);
        }

        // Deferred one frame so the layout has placed the buttons before OnButtonClick reads their
        // positions to centre the selection.
        StartCoroutine(SetInitPitchOnState(index));
    }

    void ButtonAddEvent(int i)
    {
        // i is this method's own parameter, so each listener keeps the index it was registered
        // with rather than sharing one loop variable.
        btnList[i].onClick.AddListener(delegate ()
        {
            OnButtonClick(i);
        });
    }

    //改变文字颜色
    public void ChangeTextColor(Text text,CoursesItemType type)
    {
        // Y_X is the selected style, with larger sizes by label length (60, 50, 40, 38), and Y the
        // unselected one (52, 42, 32, 30); other types change nothing. The text needs Outline and
        // Shadow components.
        Outline outline = text.GetComponent<Outline>();
        Shadow shadow = text.GetComponent<Shadow>();
        switch (type)
        {
            case CoursesItemType.Y_X:
                //文字颜色
                if (text.text.Length == 1)
                {
                    text.fontSize = FONT_SIZE_X;
                }
                else if (text.text.Length == 2)
                {
                    text.fontSize = 50;
                }
                else if (text.text.Length == 3)
                {
                    text.fontSize = 40;
                }
                else
                {
                    text.fontSize = 38;
                }

                text.color = c_y_x_img;
                outline.effectColor = c_y_x_outline;
                shadow.effectColor = c_y_x_shadow;
                break;
            case CoursesItemType.Y:
                if (text.text.Length == 1)
                {
                    text.fontSize = FONT_SIZE_W;
                }
                else if (text.text.Length == 2)
                {
                    text.fontSize = 42;
                }
                else if (text.text.Length == 3)
                {
                    text.fontSize = 32;
                }
                else
                {
                    text.fontSize = 30;
                }

                text.color = c_y_img;
                outline.effectColor = c_y_outline;
                shadow.effectColor = c_y_shadow;
                break;
            default:
                break;
        }
    }

    public void OnButtonClick(int i)
    {
        MainForm.instance.nowVideoInfo = MainForm.videolist[i];
        itemIsMove = true;
        // Unrestricted lets the tween below move the content freely; MonitoringScrollView restores
        // Elastic once the tween ends and the content is back within the elastic bounds.
        scrollView.movementType = ScrollRect.MovementType.Unrestricted;

        if (!btnList[i])
        {
            return;
        }

        if (nowBtnIndex != -1)
        {
            Text lastText = btnList[nowBtnIndex].transform.Find("Text").GetComponent<Text>();

            btnList[nowBtnIndex].transform.Find("Image").GetComponent<Image>().DOColor(new Color(1, 1, 1, 0), 0.2f);
            btnList[nowBtnIndex].transform.Find("Stars").gameObject.SetActive(true);

            //未选中初始化文字
            if (MainForm.videolist[nowBtnIndex].stars != 0)
            {
                ChangeTextColor(lastText, CoursesItemType.Y);
            }
        }
        
        nowBtnIndex = i;

        //按下的button移动到中心位置
        float moveX = content.transform.position.x + (originPoint.x - btnList[i].transform.position.x);
        // Clearing itemIsMove on completion lets MonitoringScrollView return to Elastic.
        content.transform.DOMoveX(moveX, 0.2f).OnComplete(delegate { itemIsMove = false; });

        btnList[i].transform.Find("Image").GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 0.2f);
        btnList[i].transform.Find("Stars").gameObject.SetActive(false);

        Text text = btnList[i].transform.Find("Text").GetComponent<Text>();
        if (MainForm.videolist[i].stars != 0)
        {
            //选中后文字颜色改变
            ChangeTextColor(text, CoursesItemType.Y_X);
        }

        MainForm.instance.ChangeVideoBg(i);
    }

    private void Update()
    {
        MonitoringScrollView();
    }

    //监听scrollView，实时控制限制滑动
    void MonitoringScrollView()
    {
        // Acts only while Unrestricted, which only a click sets: inside the elastic bounds with no
        // tween running it goes back to Elastic; past an unrestricted bound the content is tweened
        // back to that bound and the ScrollRect is paused for 0.2 s.
        if (scrollView.movementType == ScrollRect.MovementType.Unrestricted)
        {
            if (rect.transform.localPosition.x <= x_Elastic_Max)
            {
                if (rect.transform.localPosition.x >= x_Elastic_Min)
                {
                    if (rect.transform.localPosition.x <= x_Elastic_Max)
                    {
                        Debug.Log("小于大的");
                    }
                    else if (rect.transform.localPosition.x >= x_Elastic_Min)
                    {
                        Debug.Log("大于小的");
                    }

                    if (!itemIsMove)
                    {
                        scrollView.movementType = ScrollRect.MovementType.Elastic;//弹性限制
                    }
                }

            }

            if (rect.transform.localPosition.x > x_Unrestricted_Max)
            {
                Debug.Log("rect.rect.x>x_Max");
                rect.transform.DOLocalMoveX(x_Unrestricted_Max, 0.1f);
                Debug.Log(x_Unrestricted_Max);

                // Disabling the ScrollRect keeps it from moving the content while the snap-back
                // tween runs, until SetScrollViewEnabled restores it.
                scrollView.enabled = false;
                StartCoroutine(SetScrollViewEnabled());
            }

            if (rect.transform.localPosition.x < x_Unrestricted_Min)
            {
                Debug.Log("rect.rect.x < x_Min");
                rect.transform.DOLocalMoveX(x_Unrestricted_Min, 0.1f);
                Debug.Log(x_Unrestricted_Min);

                scrollView.enabled = false;
                StartCoroutine(SetScrollViewEnabled());
            }
        }    
    }

    IEnumerator GetRectWidth()
    {
        // Waits one frame so the layout group and size fitter have set the content width. Example:
        // width 2000 gives unrestricted bounds ±936 and elastic bounds ±460.
        yield return null;

        x_Unrestricted_Max = (rect.rect.width / 2) - 64f;
        x_Unrestricted_Min = -x_Unrestricted_Max;
        x_Elastic_Max = (rect.rect.width - 1080f) / 2;
        x_Elastic_Min = -x_Elastic_Max;

        Debug.Log(x_Elastic_Max + "+" + x_Elastic_Min);
    }

    IEnumerator SetScrollViewEnabled()
    {
        yield return new WaitForSeconds(0.2f);

        scrollView.enabled = true;
    }

    IEnumerator SetGroupEnabled()
    {
        yield return null;

        content.GetComponent<HorizontalLayoutGroup>().enabled = false;
        content.GetComponent<ContentSizeFitter>().enabled = false;
    }

    //初始化选中状态
    IEnumerator SetInitPitchOnState(int i)
    {
        yield return null;

        OnButtonClick(i);

        //选中
        MainForm.instance.nowVideoInfo = MainForm.videolist[i];
    }

    //阿拉伯数字转成中文数字
    public string GetChinese(string doWith)
    {
        // Writes each digit as a Chinese numeral followed by a place character for tens, hundreds
        // or thousands, or a zero character for a 0 in those places; a 0 in the units place adds
        // nothing, and places beyond thousands get no place character.
        char[] array = doWith.ToCharArray();
        int count = array.Length;
        string str = string.Empty;
        for (int i = 0; i < count; i++)
        {
            //不符合逻辑的去掉
            if (!(count == 2 && i == 0 && array[i] == '1'))
            {
                switch (array[i])
                {
                    case '0':
                        break;
                    case '1':
                        str += "一";
                        break;
                    case '2':
                        str += "二";
                        break;
                    case '3':
                        str += "三";
                        break;
                    case '4':
                        str += "四";
                        break;
                    case '5':
                        str += "五";
                        break;
                    case '6':
                        str += "六";
                        break;
                    case '7':
                        str += "七";
                        break;
                    case '8':
                        str += "八";
                        break;
                    case '9':
                        str += "九";
                        break;
                    default:
                        break;
                }
            }
            int wei = count - i;
            if (wei >= 2)
            {
                if (array[i] == '0')
                {
                    str += "零";
                }
                else if (wei == 2)
                {
                    str += "十";
                }
                else if (wei == 3)
                {
                    str += "百";
                }
                else if (wei == 4)
                {
                    str += "千";
                }
            }
        }

        return str;
    }
}
