/*
 * Bottom buttons slide a horizontal ScrollView to one of three pages with a 0.5 s tween. Awake
 * finds the three buttons by child name, overwriting any inspector values. Start wires their
 * clicks after that lookup, and OnBtnClick picks the target from the button's name.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class BottomBtn : MonoBehaviour
{
    public static BottomBtn Instance;
    public ScrollRect mianScrollView;
    public GameObject sucaiForm;
    public GameObject zhuyeForm;
    public GameObject lianxiForm;
    public Button btn_sucai;
    public Button btn_zhuye;
    public Button btn_lianxi;
    void Awake()
    {
        // The last instance to wake up is the one held here.
        Instance = this;
        btn_sucai = this.transform.Find("sucai").GetComponent<Button>();
        btn_zhuye = this.transform.Find("zhuye").GetComponent<Button>();
        btn_lianxi = this.transform.Find("lianxi").GetComponent<Button>();
    }
    // Use this for initialization
    void Start()
    {

        btn_sucai.onClick.AddListener(() =>
        {
            OnBtnClick(btn_sucai.gameObject);
        });
        btn_zhuye.onClick.AddListener(() =>
        {
            OnBtnClick(btn_zhuye.gameObject);

        });
        btn_lianxi.onClick.AddListener(() =>
        {
            OnBtnClick(btn_lianxi.gameObject);

        });
    }

    /// <summary>
    /// 点击编织底部按钮切换视图
    /// </summary>
    /// <param name="btnGo"></param>
    public void OnBtnClick(GameObject btnGo)
    {
        Debug.Log(btnGo.gameObject.name);
        // The cases compare against the child names, so renaming a child makes its button do
        // nothing.
        switch (btnGo.name)
        {
            case "sucai":
                // Normalized 0 is the left edge, 0.5 the middle and 1 the right, so with three
                // equal pages 0.5 centres the middle page.
                mianScrollView.DOHorizontalNormalizedPos(0, 0.5f).SetEase(DG.Tweening.Ease.OutFlash);

                break;
            case "zhuye":
                mianScrollView.DOHorizontalNormalizedPos(0.5f, 0.5f).SetEase(DG.Tweening.Ease.OutFlash);
                break;
            case "lianxi":
                mianScrollView.DOHorizontalNormalizedPos(1, 0.5f).SetEase(DG.Tweening.Ease.OutFlash);
                break;
        }
    }
    // Update is called once per frame
    void Update()
    {
    }
}
