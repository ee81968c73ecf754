/*
 * Abstract base for UI components. It declares the Init, EventHandle and Destroyed hooks that
 * subclasses must implement, and offers GetButton to find a Button by child path.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class UIWidget : MonoBehaviour {
    Vector2 pos;
    Vector2 size;
    public Vector2 Pos {
        get {
            return pos;
        }
        set {
            
        }
    }

    public Vector2 Size{
        get {
            return size;
        }
        set {

        }
    }

    protected abstract void Init();

    protected abstract void EventHandle(GameObject obj);

    protected abstract void Destroyed(string name);

    public Button GetButton(string path) {
        Transform item = this.gameObject.transform.Find(path);
        // GetButton returns null both for a missing path and for a child that has no Button
        // component.
        if (item == null) {
            return null;
        }
        Button btn = item.gameObject.GetComponent<Button>();
        return btn;
    }
}
