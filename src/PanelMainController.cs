/*
 * Controls the main panel's header and its three-level browser of subjects, courses and levels,
 * and handles the back button. The static Instance points at the panel once Start has run.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PanelMainController : MonoBehaviour
{

    public Button btn_rank;
    public Button btn_return;
    public Button btn_menu;

    public Image image_head;
    public Text text_ID;

    public ButtonMenu bm;

    public static PanelMainController Instance;

    [HideInInspector]
    public GameObject subjects;
    [HideInInspector]
    public GameObject courses;
    [HideInInspector]
    public GameObject levels;
    [HideInInspector]
    public GameObject movieBg;
    [HideInInspector]
    public GameObject answer;
    [HideInInspector]
    public GameObject win;
    // Use this for initialization
    void Start()
    {
        // Instance and every child reference are assigned in Start, so other code sees them as
        // null until this panel's first Start.
        Instance = this;
        btn_rank = transform.Find("Button_ranking").GetComponent<Button>();
        btn_menu = transform.Find("Button_menu").GetComponent<Button>();
        btn_return = transform.Find("Button_return").GetComponent<Button>();
        bm = transform.Find("Menus").GetComponent<ButtonMenu>();

        subjects = transform.Find("Scroll View_Subjects").gameObject;
        courses = transform.Find("Scroll View_course").gameObject;
        levels = transform.Find("Scroll View_level").gameObject;

        movieBg = transform.Find("Movie_Bg").gameObject;
        answer = transform.Find("Answer").gameObject;
        win = transform.Find("Win").gameObject;

        btn_rank.onClick.AddListener(OnRankingBtnClick);
        btn_menu.onClick.AddListener(OnMenuBtnClick);
        btn_return.onClick.AddListener(OnReturnBtnClick);

    }
    void OnRankingBtnClick()
    {
    }
    /// <summary>
    /// Steps back one level, from levels to courses and from courses to subjects. From the subjects
    /// level it hides the main panel and shows the start panel.
    /// </summary>
    void OnReturnBtnClick()
    {
        if (levels.activeSelf)
        {
            levels.SetActive(false);
            courses.SetActive(true);
        }
        else if (courses.activeSelf)
        {
            courses.SetActive(false);
            subjects.SetActive(true);
        }
        else
        {
            AppManager.instance.MainPanel.SetActive(false);
            AppManager.instance.panel_start.SetActive(true);
        }
    }

    void OnMenuBtnClick()
    {
        bm.ShowBtns();
    }
}
