/*
 * Stand-in for the iTween plugin: RotateTo adds an iTween component to the object, which turns it
 * from its angles at start to "rotation" (Euler degrees, each the short way round, local if
 * "islocal") over "time" seconds (default 1) with iTween's default easeOutExpo, replacing an
 * earlier iTween on it, then sends "oncomplete" to "oncompletetarget" (default the object).
 */
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3 from, to;
    float time = 1f, elapsed;
    bool isLocal;
    string onComplete;
    GameObject onCompleteTarget;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        foreach (iTween old in target.GetComponents<iTween>()) DestroyImmediate(old);
        iTween tween = target.AddComponent<iTween>();
        tween.to = (Vector3)args["rotation"];
        if (args.Contains("time")) tween.time = Convert.ToSingle(args["time"]);
        tween.isLocal = args.Contains("islocal") && (bool)args["islocal"];
        tween.onComplete = args["oncomplete"] as string;
        tween.onCompleteTarget = args.Contains("oncompletetarget") ? (GameObject)args["oncompletetarget"] : target;
    }

    void Start()
    {
        from = isLocal ? transform.localEulerAngles : transform.eulerAngles;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed < time)
        {
            float p = 1 - (float)Math.Pow(2, -10 * elapsed / time);
            Set(new Vector3(Angle(from.x, to.x, p), Angle(from.y, to.y, p), Angle(from.z, to.z, p)));
            return;
        }
        Set(to);
        Destroy(this);
        if (!string.IsNullOrEmpty(onComplete) && onCompleteTarget != null)
            onCompleteTarget.SendMessage(onComplete, null, SendMessageOptions.DontRequireReceiver);
    }

    static float Angle(float a, float b, float p)
    {
        return a + (((b - a) % 360 + 540) % 360 - 180) * p;
    }

    void Set(Vector3 euler)
    {
        if (isLocal) transform.localRotation = Quaternion.Euler(euler);
        else transform.rotation = Quaternion.Euler(euler);
    }
}
