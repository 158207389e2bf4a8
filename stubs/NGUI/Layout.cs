// Replacement for NGUI (UI kit), written from its callers: the layout parts (UIGrid, UITable,
// UIScrollView, UIAnchor) used by BattleGUIManager, ShopManager, swipeCardMini, spellBookManager,
// LeaderBoard, MoreResWindow, BagComponent, MapButton, MapScaleManager and PveDialog.
using System.Collections.Generic;
using UnityEngine;

// Lays out its active children in one row of cells: child i at (i * cellWidth, 0, 0).
public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public bool repositionNow;

    void Start() { Reposition(); }

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    public void AddChild(Transform trans)
    {
        if (trans == null) return;
        trans.parent = transform;
        Reposition();
    }

    public bool RemoveChild(Transform trans)
    {
        if (trans == null || trans.parent != transform) return false;
        trans.parent = null;
        Reposition();
        return true;
    }

    public void Reposition()
    {
        int i = 0;
        for (int c = 0; c < transform.childCount; c++)
        {
            Transform child = transform.GetChild(c);
            if (!child.gameObject.activeSelf) continue;
            child.localPosition = new Vector3(i++ * cellWidth, 0f, 0f);
        }
    }
}

// Lays out its active children in rows of `columns` cells (0 = one row); each column is as wide and
// each row as high as its largest child widget, with `padding` around every cell.
public class UITable : MonoBehaviour
{
    public int columns = 1;
    public Vector2 padding = Vector2.zero;
    public bool repositionNow;

    void Start() { Reposition(); }

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    public void Reposition()
    {
        List<Transform> cells = new List<Transform>();
        for (int c = 0; c < transform.childCount; c++)
        {
            Transform child = transform.GetChild(c);
            if (child.gameObject.activeSelf) cells.Add(child);
        }
        int cols = columns > 0 ? Mathf.Min(columns, Mathf.Max(cells.Count, 1)) : Mathf.Max(cells.Count, 1);
        int rows = (cells.Count + cols - 1) / cols;
        float[] colWidth = new float[cols];
        float[] rowHeight = new float[rows];
        for (int i = 0; i < cells.Count; i++)
        {
            Vector2 size = SizeOf(cells[i]);
            colWidth[i % cols] = Mathf.Max(colWidth[i % cols], size.x);
            rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], size.y);
        }
        for (int i = 0; i < cells.Count; i++)
        {
            int col = i % cols, row = i / cols;
            float x = padding.x, y = padding.y;
            for (int c = 0; c < col; c++) x += colWidth[c] + 2f * padding.x;
            for (int r = 0; r < row; r++) y += rowHeight[r] + 2f * padding.y;
            cells[i].localPosition = new Vector3(x, 0f - y, 0f);
        }
    }

    static Vector2 SizeOf(Transform cell)
    {
        UIWidget w = cell.GetComponent<UIWidget>();
        if (w == null) w = cell.GetComponentInChildren<UIWidget>();
        return w == null ? Vector2.zero : new Vector2(w.width, w.height);
    }
}

// Nothing scrolls on screen; the scroll amount and the requested index are kept to be read back,
// and each call is recorded in Calls ("ResetPosition", "ResetPositionToCurrent:3", "Scroll:0.1").
public class UIScrollView : MonoBehaviour
{
    public float scrollAmount;
    public int currentIndex = -1;
    public List<string> Calls { get; } = new List<string>();

    public void ResetPosition()
    {
        scrollAmount = 0f;
        Calls.Add("ResetPosition");
    }

    // Scrolls so that the item with this index (the map's current point) is in view.
    public void ResetPositionToCurrent(int index)
    {
        currentIndex = index;
        Calls.Add("ResetPositionToCurrent:" + index);
    }

    public void Scroll(float delta)
    {
        scrollAmount += delta;
        Calls.Add("Scroll:" + delta.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }
}

// Places its object's localPosition (screen center is the origin) at the chosen side of the screen,
// plus relativeOffset times the screen size, plus pixelOffset. Runs every Update and on RunUpdate.
public class UIAnchor : MonoBehaviour
{
    public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

    public Side side = Side.Center;
    public Vector2 relativeOffset = Vector2.zero;
    public Vector2 pixelOffset = Vector2.zero;

    void Update() { RunUpdate(); }

    public void RunUpdate()
    {
        float w = Screen.width, h = Screen.height;
        float x = 0f, y = 0f;
        if (side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft) x = -w / 2f;
        else if (side == Side.BottomRight || side == Side.Right || side == Side.TopRight) x = w / 2f;
        if (side == Side.TopLeft || side == Side.Top || side == Side.TopRight) y = h / 2f;
        else if (side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight) y = -h / 2f;
        x += relativeOffset.x * w + pixelOffset.x;
        y += relativeOffset.y * h + pixelOffset.y;
        transform.localPosition = new Vector3(x, y, transform.localPosition.z);
    }
}
