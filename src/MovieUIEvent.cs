/*
 * Drives two image panels that slide and fill over a video surface. Start finds both panels, hides
 * the upper one and wires the start button. Clicking that button retracts the lower panel and sets
 * isOk, and only after that do pointer-up events toggle both panels. Each toggle tweens position
 * and fillAmount over 0.5 s and pairs them with GameObjectHideChange. That coroutine activates a
 * hidden panel at once but deactivates a visible one only after its 0.5 s tween ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MovieUIEvent : MonoBehaviour,IPointerUpHandler,IPointerDownHandler
{
    public GameObject floor_below;
    public GameObject floor_above;
    public Button btn_start;

    public Image image_below;
    public Image image_above;

    public float time;
    public bool isPointerUp;
    public bool isOk;
    // Use this for initialization
    void Start()
    {
        floor_below = transform.Find("RawImage/Floor_below").gameObject;
        floor_above = transform.Find("RawImage/Floor_above").gameObject;

        btn_start =floor_below.transform.Find("Button_start").GetComponent<Button>();

        image_below = floor_below.GetComponent<Image>();
        image_above = floor_above.GetComponent<Image>();

        btn_start.onClick.AddListener(OnStartButtonClick);
        Init();

    }

    void OnStartButtonClick()
    {
        // Slides the lower panel to y -565 while draining its fill, the same hidden pose
        // OnPointerUp gives it.
        DG.Tweening.DOTween.To(() => floor_below.transform.localPosition, x => floor_below.transform.localPosition = x, new Vector3(0, -565, 0), 0.5f);
        DG.Tweening.DOTween.To(() => image_below.fillAmount, x => image_below.fillAmount = x, 0, 0.5f);
        StartCoroutine(GameObjectHideChange(floor_below));
        isOk = true;
    }

    // Update is called once per frame
    void Update()
    {
    }
    /// <summary>
    /// Each panel flips on its own: a visible one moves out to ±565 and empties, and a hidden one
    /// returns to ±415 and refills.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        if (isOk)
        {
            if (floor_above.gameObject.activeSelf)
            {
                DG.Tweening.DOTween.To(() => floor_above.transform.localPosition, x => floor_above.transform.localPosition = x, new Vector3(0, 565, 0), 0.5f);
                DG.Tweening.DOTween.To(() => image_above.fillAmount, x => image_above.fillAmount = x, 0, 0.5f);
            }
            else
            {
                DG.Tweening.DOTween.To(() => floor_above.transform.localPosition, x => floor_above.transform.localPosition = x, new Vector3(0, 415, 0), 0.5f);
                DG.Tweening.DOTween.To(() => image_above.fillAmount, x => image_above.fillAmount = x, 1, 0.5f);
            }

            if (floor_below.gameObject.activeSelf)
            {
                DG.Tweening.DOTween.To(() => floor_below.transform.localPosition, x => floor_below.transform.localPosition = x, new Vector3(0, -565, 0), 0.5f);
                DG.Tweening.DOTween.To(() => image_below.fillAmount, x => image_below.fillAmount = x, 0, 0.5f);
            }
            else
            {
                DG.Tweening.DOTween.To(() => floor_below.transform.localPosition, x => floor_below.transform.localPosition = x, new Vector3(0, -415, 0), 0.5f);
                DG.Tweening.DOTween.To(() => image_below.fillAmount, x => image_below.fillAmount = x, 1, 0.5f);
            }

            // Each coroutine reads activeSelf before its first yield, inside StartCoroutine, so it
            // sees the same state the branch above tested.
            StartCoroutine(GameObjectHideChange(floor_above.gameObject));
            StartCoroutine(GameObjectHideChange(floor_below.gameObject));
        }
    }
    /// <summary>
    /// Kept though empty, because Unity delivers pointer-up only to an object that handled the
    /// matching pointer-down.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
    }
    private IEnumerator GameObjectHideChange(GameObject obj)
    {
        if (obj.activeSelf)
        {
            yield return new WaitForSeconds(0.5f);
            obj.SetActive(false);
        }
        else
        {
            obj.SetActive(true);
        }
    }
    private void Init()
    {
        // The upper panel starts hidden in the pose that OnPointerUp slides a visible upper panel
        // to, so the first toggle brings it in from there.
        floor_above.gameObject.SetActive(false);
        floor_above.transform.localPosition = new Vector3(0, 565, 0);
        image_above.fillAmount = 0;
    }
}
