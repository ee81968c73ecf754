/*
 * Puts the Android device brand into a Text field once at startup; on other platforms the text
 * stays as it is.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class GetBrand : MonoBehaviour
{
    public Text txt;
    void Start()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass sdk = new AndroidJavaClass("android.os.Build");
            // Reads the static BRAND field of android.os.Build through the Java bridge.
            string brand = sdk.GetStatic<string>("BRAND");
            this.txt.text = brand;
        }
    }
    // Update is called once per frame
    void Update()
    {

    }
}
