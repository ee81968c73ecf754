/*
 * Hands out one lazily created shared instance whose method starts an endless pulse on a given
 * transform.
 */
using DG.Tweening;
using UnityEngine;

public class UIItweenEffect
{
    private static UIItweenEffect _instance;

    public UIItweenEffect()
    {
       
    }

    public static UIItweenEffect GetInstance()
    {
        if (_instance == null)
        {
            _instance = new UIItweenEffect();
        }
        return _instance;
    }
    
    public  void ButtonEffect(Transform ts)
    {
        // SetRelative makes 0.1 an offset, so scale 1 grows to 1.1 in half a second, then Yoyo
        // shrinks it back forever.
        ts.DOScale(new Vector3(0.1f, 0.1f, 0.1f), 0.5f).SetRelative().SetLoops(-1, LoopType.Yoyo);
    }
}
