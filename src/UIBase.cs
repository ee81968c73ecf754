/*
 * Provides the scene's UI roots and instantiates UI prefabs under them. Each accessor, and Show,
 * first resolves the shared static canvas: it reuses the cached one, then looks for an object
 * named Canvas in the scene, and only then instantiates the Canvas prefab through
 * ResourceManager1.Load. LoadingCanvas is created once and kept across scene loads. BottomUI is a
 * full-stretch child created on first access. Show parents a new prefab instance under a given
 * transform, or under the canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBase {
    public static GameObject canvas = null;
    static GameObject _LoadingCanvas;
    static GameObject _MainUI;
    static GameObject _BottomUI;
    public static GameObject LoadingCanvas {
        get {
            if (_LoadingCanvas == null) {
                // The loading canvas is marked DontDestroyOnLoad, so the same instance survives
                // scene changes and this getter does not rebuild it.
                _LoadingCanvas = Object.Instantiate(ResourceManager1.Load("LoadingCanvas")) as GameObject;
                Object.DontDestroyOnLoad(_LoadingCanvas);
            }
            return _LoadingCanvas;
        }
    }
    public static Transform MainUI {
        get {
            if (_MainUI!=null) {
                return _MainUI.transform;
            }
            if (canvas == null) {
                canvas = GameObject.Find("Canvas");
                if (canvas == null) {
                    canvas = Object.Instantiate(ResourceManager1.Load("Canvas")) as GameObject;
                    // Renaming removes the (Clone) suffix that Instantiate adds, so a later
                    // GameObject.Find for Canvas locates this instance.
                    canvas.name = "Canvas";
                }
            }
            return canvas.transform;
        }
    }

    public static Transform BottomUI {
        get {
            if (_BottomUI != null) {
                return _BottomUI.transform;
            }
            if (canvas == null) {
                canvas = GameObject.Find("Canvas");
                if (canvas == null) {
                    canvas = Object.Instantiate(ResourceManager1.Load("Canvas")) as GameObject;
                    canvas.name = "Canvas";
                }
            }
            _BottomUI = new GameObject("BottomUI");
            RectTransform tra = _BottomUI.AddComponent<RectTransform>();
            // Anchors at 0 and 1 with a zero sizeDelta make BottomUI stretch to fill the whole
            // canvas.
            tra.anchorMin = new Vector2(0, 0);
            tra.anchorMax = new Vector2(1, 1);
            tra.transform.parent = canvas.transform;
            tra.anchoredPosition = Vector3.zero;
            tra.sizeDelta = Vector2.zero;
            return _BottomUI.transform;
        }
    }


    public static GameObject Show(string sourceName, Transform parent = null) {
        if (canvas==null) {
            canvas = GameObject.Find("Canvas");
            if (canvas == null) {
                canvas = Object.Instantiate(ResourceManager1.Load("Canvas")) as GameObject;
                canvas.name = "Canvas";
            }
        }
        // The prefab itself is cached by ResourceManager1, but every call creates a new instance.
        GameObject obj = ResourceManager1.Load(sourceName) as GameObject;
        GameObject go = Object.Instantiate(obj);
        if (parent != null) {
            go.transform.SetParent(parent);
        }
        else {
            go.transform.SetParent(canvas.transform);
        }
        // Local position and scale are reset after reparenting, which centres the instance in its
        // parent at unit scale.
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        return go;
    }
}
