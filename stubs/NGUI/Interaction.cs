// Replacement for NGUI (UI kit), written from its callers: UICamera's shared touch state,
// UIDragDropItem (subclassed by DragDropCard and swipeCardMini), UITooltip (ItemComponent) and
// NGUITools (BagComponent, DragDropCard, swipeCardMini). The host's part plays the input: it sets
// UICamera.hoveredObject and sends OnDragStart / OnDrag / OnDragEnd to the dragged item.
using UnityEngine;

public static class UICamera
{
    public class MouseOrTouch
    {
        public GameObject dragged;
    }

    // The object under the pointer; null (or fallThrough) means no widget is hit.
    public static GameObject hoveredObject;
    public static GameObject fallThrough;
    public static MouseOrTouch currentTouch = new MouseOrTouch();
}

public class UIDragDropItem : MonoBehaviour
{
    public bool cloneOnDrag;
    protected bool mDragging;
    protected Transform mTrans;

    protected virtual void Start()
    {
        mTrans = transform;
    }

    // Start of a drag: a disabled item does not drag. Afterwards UICamera.currentTouch.dragged is the
    // object that receives OnDrag and OnDragEnd (the clone when cloneOnDrag).
    public void OnDragStart()
    {
        if (!enabled) return;
        UICamera.currentTouch.dragged = gameObject;
        StartDragging();
    }

    public void OnDrag(Vector2 delta)
    {
        if (mDragging) transform.localPosition += new Vector3(delta.x, delta.y, 0f);
    }

    // Release: the surface is whatever is under the pointer.
    public void OnDragEnd()
    {
        if (!mDragging) return;
        mDragging = false;
        OnDragDropRelease(UICamera.hoveredObject);
    }

    protected virtual void StartDragging()
    {
        if (mDragging) return;
        if (cloneOnDrag)
        {
            // A copy under the same parent, over this item, takes the drag; this item stays.
            GameObject go = NGUITools.AddChild(transform.parent != null ? transform.parent.gameObject : null, gameObject);
            go.transform.position = transform.position;
            go.transform.localRotation = transform.localRotation;
            go.transform.localScale = transform.localScale;
            UICamera.currentTouch.dragged = go;
            UIDragDropItem item = go.GetComponent<UIDragDropItem>();
            item.mDragging = true;
            item.Start();
            item.OnDragDropStart();
        }
        else
        {
            mDragging = true;
            OnDragDropStart();
        }
    }

    protected virtual void OnDragDropStart()
    {
    }

    protected virtual void OnDragDropRelease(GameObject surface)
    {
    }
}

// One tooltip shared by the UI: ShowText shows the text, null or empty hides it.
public static class UITooltip
{
    public static string text;

    public static bool isVisible
    {
        get { return !string.IsNullOrEmpty(text); }
    }

    public static void ShowText(string tooltipText)
    {
        text = string.IsNullOrEmpty(tooltipText) ? null : tooltipText;
    }
}

public static class NGUITools
{
    // A copy of prefab under parent (no parent when null), at local position zero, no rotation and
    // unit scale.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        return go;
    }

    public static void Destroy(Object obj)
    {
        if (obj != null) Object.Destroy(obj);
    }
}
