/*
 * Mirrors a ScrollRect's vertical position on the Slider of the same object. It shows 0 at the top
 * and 1 at the bottom, and updates each frame only while the content is taller than the scroll
 * view.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderAssist : MonoBehaviour {
    Slider slider;
    public ScrollRect scrollRect;
    public RectTransform contentTF;
    // Use this for initialization
    void Start ()
    {
        slider = GetComponent<Slider>();
        slider.value = 0;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (contentTF.rect.height > scrollRect.GetComponent<RectTransform>().rect.height)
        {
            // verticalNormalizedPosition is 1 at the top, so the value is inverted.
            slider.value = 1-scrollRect.verticalNormalizedPosition;
        }
        
    }
}
