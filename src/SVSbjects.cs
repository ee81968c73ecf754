/*
 * Snaps a horizontal ScrollRect between five fixed stops. Each drag moves the target one moveUnit,
 * and Update eases the scroll position toward that target while no drag is active. The item whose
 * stop equals the target pulses in scale with DOTween. ts and fs are paired by index, so ts needs
 * at least as many entries as fs.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

/// 编写思路
/// 使用ScrollRect.horizontalNormalizedPosition来让滚动容器的内容移动
///  定义好几个停止位置在，让上一个或下一个图标动画矫正
///  然后使用缓动函数让其丝滑过度
public class SVSbjects : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{

    public ScrollRect rect;//ScrollRect组件
    public bool isDrag;//是否拖拽
    private float targetHorizontalPosition;//设置滚动容器停止的位置
    private float offset;//偏移值为起始位置和结束位置的差
    private float moveUnit;//物体每次移动的基本单位
    public Transform[] ts = new Transform[5];//悬空转动的物体
    public float[] fs = new float[] {0,0.25f,0.5f,0.75f,1 };//ScrollRect.horizontalNormalizedPosition的值

    /// <summary>
    /// 初始化
    /// 给滚动事件注册一个委托用来打Log
    /// 基本单位moveUnit你也可以根据你有多少个图标来处理 求一个定值
    /// </summary>
    void Start()
    {
        rect = GetComponent<ScrollRect>();//获取ScrollRect组件
        rect.onValueChanged.AddListener((a) => { OnValueChanged(); });//给滚动注册一个Log 查看
        // 0.25 equals the gap between neighbouring fs values, so each swipe lands exactly on the
        // next stop.
        moveUnit = 0.25f;
        Init();
    }
    /// <summary>
    /// 打Log
    /// </summary>
    void OnValueChanged()
    {
        Debug.Log("OnValueChange");
    }
    /// <summary>
    /// 让滚动容器能够移动到指定位置，缓动函数也放这，让其每一帧都执行
    /// </summary>
    void Update()
    {
        if (!isDrag) {
            // Each frame covers a deltaTime*10 fraction of the remaining distance, which is about
            // a sixth at 60 fps.
            rect.horizontalNormalizedPosition = Mathf.Lerp(rect.horizontalNormalizedPosition, targetHorizontalPosition, Time.deltaTime * 10);
        }
    }
    /// <summary>
    /// 开始拖拽，设置滚动容器为拖拽模式
    /// 记录起始位置
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {        
        offset = eventData.position.x;//计算起始位置
        isDrag = true;//设置模式
        for (int i = 0; i < fs.Length; i++)
        {
            // Completing and killing every pulse, then resetting scale to one, keeps any item from
            // staying enlarged during the drag.
            DOTween.Kill(ts[i].transform, true);//关闭动画
            ts[i].transform.localScale = Vector3.one;//设置大小
        }
    }

    /// <summary>
    /// 停止拖拽
    /// 设置滚动容器下一个停止位置
    /// 增加或减少 ScrollRect.horizontalNormalizedPosition
    /// 避免停止位置超出范围即 大于1 小于0 所以对其进行头位数进行判断
    /// 判定当滚动结束之后就对那一个Item进行放大或缩小来完成动画效果
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {

        Debug.Log("sssss");
        // A leftward drag advances the target: 0.75 becomes 1, and a further left swipe stays
        // clamped at 1.
        if (eventData.position.x - offset < 0)//拖动的方向
        {
            targetHorizontalPosition += moveUnit;
            if (targetHorizontalPosition >= 1)
            {
                targetHorizontalPosition = 1;
            }
        }
        else
        {
            targetHorizontalPosition -= moveUnit;
            if (targetHorizontalPosition <=0)
            {
                targetHorizontalPosition = 0;
            }
        }

        for (int i = 0; i <fs.Length; i++)
        {
            // Exact equality holds here because sums of 0.25 are exact in binary floating point.
            if (targetHorizontalPosition == fs[i])
            {
                // SetRelative makes the item grow by 0.1 over one second and shrink back,
                // repeating endlessly.
                ts[i].transform.DOScale(0.1f, 1).SetRelative().SetLoops(-1, LoopType.Yoyo);
            }
        }
        isDrag = false;//为停止位置
    }


    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        // The target starts at 0, so the first item is the one that pulses at start.
        ts[0].transform.DOScale(0.1f, 1).SetRelative().SetLoops(-1, LoopType.Yoyo);
    }
}
