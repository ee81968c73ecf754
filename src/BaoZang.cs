/*
 * Shows a hint image in a panel that lists itself in Main.formList while open, and on close it
 * leaves the list and destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class BaoZang : MonoBehaviour
{
    public void Show(int videoID)
    {
        Main.formList.Add(gameObject);
        transform.Find("Bg/Button").GetComponent<Button>().onClick.AddListener(() =>
        {
            Main.formList.Remove(this.gameObject);
            Destroy(this.gameObject);
        });
        RawImage image = transform.Find("Bg/ScrollView/Content/Image").GetComponent<RawImage>();

        // For videoID 3 this loads "SilkBag/b3", then sets native size so the scroll content fits
        // the image.
        LoadJson.LoadTexture("SilkBag/b" + videoID, image, () =>
        {
            image.SetNativeSize();
        });
    }

    public void OnExitEvent()
    {
        Main.formList.Remove(this.gameObject);
        Destroy(this.gameObject);

    }
}
