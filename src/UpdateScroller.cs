/*
 * Resizes its own RectTransform to wrap its children, such as the content of a scroll view. Start
 * publishes this component through the static instance field and runs UpdateSize once. Other code
 * can run UpdateSize again through instance after the children change.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class UpdateScroller : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    public static UpdateScroller instance;
    public static event EventHandler OnRightClick;

    void Start() {
        instance = this;
        UpdateSize();
    }

    // Update is called once per frame
    void Update() {

    }

    public void OnPointerDown(PointerEventData eventData) {
    }

    void IPointerUpHandler.OnPointerUp(PointerEventData eventData) {

    }

    public void UpdateSize() {
        // With no children there is nothing to measure, so the size stays as it was.
        if (transform.childCount == 0) {
            return;
        }
        RectTransform up = null;
        RectTransform down = null;
        RectTransform left = null;
        RectTransform right = null;
        float totalheight = 0;
        int rows = 0;
        foreach (Transform item in transform) {
            // The child named rightmenu counts toward neither the height sum nor the extreme
            // positions.
            if (item.gameObject.name=="rightmenu") {
                continue;
            }
            // Children are expected to be UI elements whose transforms are RectTransforms.
            RectTransform rectitem = item as RectTransform;
            totalheight += rectitem.rect.height;
            rows++;
            if (up == null) {
                up = rectitem;
            }
            else {
                if (item.localPosition.y > up.localPosition.y) {
                    up = rectitem;
                }
            }
            if (down == null) {
                down = rectitem;
            }
            else {
                if (item.localPosition.y < down.localPosition.y) {
                    down = rectitem;
                }
            }
            if (left == null) {
                left = rectitem;
            }
            else {
                if (item.localPosition.x < left.localPosition.x) {
                    left = rectitem;
                }
            }
            if (right == null) {
                right = rectitem;
            }
            else {
                if (item.localPosition.x > right.localPosition.x) {
                    right = rectitem;
                }
            }
        }
        var layout = GetComponent<VerticalLayoutGroup>();
        if (layout != null) {
            // Example: 3 rows 100 high, with spacing 10 and padding 5 top and bottom, give 300 +
            // 20 + 10 = 330.
            totalheight += layout.spacing * (rows - 1) + layout.padding.top + layout.padding.bottom;
        }
        // Width comes from the children's own local rects: for children 200 wide with centred
        // pivots, xMax is 100 and xMin is -100, so the width is 200 and their positions do not
        // enter it.
        GetComponent<RectTransform>().sizeDelta = new Vector2(right.rect.xMax - left.rect.xMin, totalheight);
    }
}
