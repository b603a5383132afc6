// Stand-in for NGUI (UIRoot, widgets, slider, grid, scroll view, event listener, NGUITools), headless.
using System;
using UnityEngine;

public class UIRoot : MonoBehaviour {}

public class UIWidget : MonoBehaviour {}

public class UISprite : UIWidget { public string spriteName; }

public class UILabel : UIWidget { public string text; }

public class UITexture : UIWidget { public Texture mainTexture; }

public class UISlider : MonoBehaviour
{
    [SerializeField] float mValue = 1f;
    public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public bool repositionNow;
    public void AddChild(Transform t) { t.parent = transform; repositionNow = true; }
    /// <summary>
    /// Only a single horizontal row of active children is laid out here, while NGUI's UIGrid also
    /// supports other arrangements and a cell height.
    /// </summary>
    public void Reposition()
    {
        int i = 0;
        for (int c = 0; c < transform.childCount; c++)
        {
            Transform t = transform.GetChild(c);
            if (t.gameObject.activeSelf) t.localPosition = new Vector3(cellWidth * i++, 0f, 0f);
        }
    }
    void Update() { if (repositionNow) { repositionNow = false; Reposition(); } }
}

public class UIScrollView : MonoBehaviour
{
    Vector3 mStart; bool mStarted;
    void Awake() { if (!mStarted) { mStart = transform.localPosition; mStarted = true; } }
    public void ResetPosition() { Awake(); transform.localPosition = mStart; }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);
    [NonSerialized] public VoidDelegate onClick;
    [NonSerialized] public VectorDelegate onDrag;
    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }
    public static UIEventListener Get(GameObject go)
    {
        UIEventListener l = go.GetComponent<UIEventListener>();
        return l != null ? l : go.AddComponent<UIEventListener>();
    }
}

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
        if (parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero; t.localRotation = Quaternion.identity; t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }
}
