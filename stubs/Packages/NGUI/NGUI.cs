// Stand-in for NGUI 2.x (Tasharen UI package, global namespace): the widget, checkbox, input, camera, tween and tools members the scripts call; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
}

public class UIInput : MonoBehaviour
{
    public string text = "";
    public int maxChars;
}

// As in NGUI 2.x, a change of isChecked sends OnActivate(bool) to the object's behaviours.
public class UICheckbox : MonoBehaviour
{
    [SerializeField] private bool mChecked;

    public bool isChecked
    {
        get { return mChecked; }
        set
        {
            if (mChecked == value) return;
            mChecked = value;
            gameObject.SendMessage("OnActivate", value, SendMessageOptions.DontRequireReceiver);
        }
    }
}

public class UICamera : MonoBehaviour
{
    public static GameObject selectedObject;

    // No NGUI pointer in the stand-in: nothing is ever under it.
    public static bool IsHighlighted(GameObject go) => false;
}

public class TweenColor : MonoBehaviour
{
    public Color color = Color.white;

    // The tween ends at once: the target colour is set and the tween enabled.
    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor comp = go.GetComponent<TweenColor>();
        if (comp == null) comp = go.AddComponent<TweenColor>();
        comp.color = color;
        comp.enabled = true;
        return comp;
    }
}

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state) => go.SetActive(state);

    public static string GetHierarchy(GameObject obj)
    {
        string path = obj.name;
        for (Transform t = obj.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
        return path;
    }
}
