using UnityEngine;

/// <summary>
/// 用于约束进行等比缩放
/// </summary>
public class UIScale : MonoBehaviour {
    // Use this for initialization
    void Start() {
        RectTransform rt = GetComponent<RectTransform>();
        float rate = (float)Screen.height / Screen.width / (1920.0f / 1080.0f);
        if (rate <= 1) {
            rt.localScale = rate * Vector3.one;
        }
    }

    // Update is called once per frame
    void Update() {

    }
}
