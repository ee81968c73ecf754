/*
 * Switches a vertical ScrollRect between Clamped and Elastic during drags so the content can only
 * be pulled down past its rest position, and opens the video directory when such a pull ends far
 * enough. OnBeginDrag records the start point, OnDrag sets the movement type and the isDownDrag
 * flag, and OnEndDrag checks the content offset, then waits for the content to return before
 * clamping again.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using UnityEngine.UI;

public class VideoScrollView : MonoBehaviour,IDragHandler,IBeginDragHandler,IEndDragHandler
{
    public ScrollRect scrollrect;
    public Transform content;

    public Vector2 beginDragPoint;
    public bool isDownDrag;

    void Start()
    {
        scrollrect = this.GetComponent<ScrollRect>();
        content = scrollrect.transform.Find("Content");

        scrollrect.movementType = ScrollRect.MovementType.Clamped;//限制
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        beginDragPoint = eventData.position;
    }

    public void OnDrag(PointerEventData eventData)//先走拖动事件
    {
        if (eventData.position!= beginDragPoint)
        {
            // Screen y grows upward, so this branch is a pointer moved down; an angle between 45
            // and 135 degrees from the x axis means mostly vertical, e.g. start (500,800) to
            // (480,600) gives about 84.
            if (eventData.position.y < beginDragPoint.y)//up
            {
                Vector2 vector2 = beginDragPoint - eventData.position;
                Vector3 vector3 = new Vector3(1, 0, 0);
                float angle = Vector3.Angle(vector2, vector3);
                Debug.Log("angle    " + angle);
                if (angle > 45 && angle < 135)
                {
                    scrollrect.movementType = ScrollRect.MovementType.Elastic;                   
                    isDownDrag = true;
                }
                else
                {
                    isDownDrag = false;
                }
            }
        }


        float distanceY = eventData.position.y - beginDragPoint.y;
        if (distanceY > 0)//down
        {
            scrollrect.movementType = ScrollRect.MovementType.Clamped;//限制
        }
        else//up
        {
            scrollrect.movementType = ScrollRect.MovementType.Elastic;//弹性
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Debug.Log("OnEndDrag");
        if (isDownDrag)
        {
            if (eventData.position.y < beginDragPoint.y)       
            {
                // Only a pull that leaves the content's local y below −200 opens the directory.
                if (content.localPosition.y < -200)
                {
                    Debug.Log("content.localPosition.y :" + content.localPosition.y);
                    MainForm.instance.ShowVideoDirectory();
                }
            }
            StartCoroutine(SetEndMovementType());
        }
    }

    //等localPosition回到原点后恢复限制
    IEnumerator SetEndMovementType()
    {
        // Polls once per frame by starting itself again until the content is within 0.1 of y 0.
        if ( System.Math.Abs(content.localPosition.y) >0.1f)
        {
            yield return null;
            StartCoroutine(SetEndMovementType());
        }
        else
        {
            scrollrect.movementType = ScrollRect.MovementType.Clamped;//限制
        }
    }
}
