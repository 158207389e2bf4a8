/*
 * Builds a grid of item cells for the mage's bag and fills it from the shared inventory.
 * SetInventory is the entry point. It removes old cells, sizes the grid from the slot count and
 * calls Init to spawn one cell per position, plus an extra locked row that holds the slots button.
 * It then calls SetItems, which places each inventory entry into the cell for its slot. Cells sit
 * in mItems at col + row * 3, which SetItem and ClearItem use as the slot number. Entries without
 * a slot go to the notification list instead.
 */
using UnityEngine;

public class BagComponent : MonoBehaviour
{
    public GameObject template;                  // Item template
    public GameObject slotsBtn;
    public UIScrollView scroll;
    /// <summary>
    /// Number of usable cells. Cells at or past this index are spawned with the Equip status, and
    /// SetInventory overwrites the value with the slot count.
    /// </summary>
    public int maxItemCount = 8;                 // Max number of items
    public int maxRows = 10;                     // Max number of rows
    private int maxColumns = 3;                  // Max number of columns
    public int spacing = 128;                     // Spacing between items
    public int padding = 10;

    /// <summary>
    /// Cells of the regular rows, indexed by slot, so the length is maxRows * maxColumns. The extra
    /// row built in Init is not stored here.
    /// </summary>
    private ItemComponent[] mItems;

    /// <summary>
    /// Set by SetInventory, so Start does not rebuild a bag that was already built.
    /// </summary>
    private bool isInitialize;

    void Start()
    {
        if (!isInitialize && staticManager.mage!=null)
        {
            SetInventory(staticManager.mage.slotMax);

        }
    }

    void Init()
    {
        if (template != null)
        {
            int counter = 0;
            Bounds b = new Bounds();

            for (int row = 0; row < maxRows; ++row)
            {
                for (int col = 0; col < maxColumns; ++col)
                {
                    GameObject go = NGUITools.AddChild(gameObject, template);
                    Transform t = go.transform;
                    // Cell centres are spacing apart, shifted left by 177. With padding 10 and
                    // spacing 128, columns land at x = -103, 25 and 153, row 0 at y = -74 and row
                    // 1 at y = -202.
                    t.localPosition = new Vector3(
                        padding + (col + 0.5f) * spacing - 177f,
                        -padding - ((row + 0.5f)) * spacing,
                        0);

                    ItemComponent item = go.GetComponent<ItemComponent>();
                    mItems[col + row * maxColumns] = item;

                    if (item != null)
                    {
                        item.storage = this;
                        item.slot = counter;
                        // Cells past the usable count stay visible but get the Equip status. With
                        // 10 slots, cells 10 and 11 in the fourth row get it.
                        if (counter >= maxItemCount) item.status = ItemStatus.Equip;
                    }

                    counter++;
                }
            }
            // Adds one more row below the grid. All of its cells get the Equip status and none are
            // put in mItems. In the third column the slots button is also placed, centred at x = 0
            // in that row.
            for (int i = maxRows; i < maxRows + 1; ++i)
            {
                for (int j = 0; j < maxColumns; ++j)
                {

                    GameObject go = NGUITools.AddChild(gameObject, template);
                    Transform t = go.transform;
                    t.localPosition = new Vector3(
                        padding + (j + 0.5f) * spacing - 177f,
                        -padding - ((i + 0.5f)) * spacing,
                        0);

                    ItemComponent item = go.GetComponent<ItemComponent>();
                    item.status = ItemStatus.Equip;
                    if (j == 2)
                    {
                        go = NGUITools.AddChild(gameObject, slotsBtn);
                        t = go.transform;
                        t.localScale = new Vector3(0.7f, 0.7f, 1);
                        t.localPosition = new Vector3(0, -padding - ((i + 0.5f)) * spacing, 0);
                    }
                    counter++;
                }
            }
            // Reset after all cells exist, so the scroll view fits the new content.
            scroll.ResetPosition();
        }
    }

    public void SetInventory(int slotCount)
    {
        // Removes the cells of an earlier build before new ones are spawned.
        if (transform.childCount > 0)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
        }
        if (NotificationManager.instance != null)
        {
            NotificationManager.instance.ClearItems();
        }
        // Reset so that SetItems can recount occupied slots from zero.
        staticManager.mage.slotCur = 0;
        maxItemCount = slotCount;
        // The rows are slotCount divided by 3, rounded up. For example, 10 slots give 4 rows and
        // 12 cells, the last two locked.
        maxRows = (slotCount + 2) / 3;
        mItems = new ItemComponent[maxRows * maxColumns];
        Init();

        SetItems();
        isInitialize = true;
    }

    public void SetItems()
    {
        foreach (var item in staticManager.mageInventory)
        {
            if (item.Value != null)
            {
                // A slot of -1 means the entry is not in the bag, so it is handed to
                // NotificationManager instead of a cell.
                if (item.Value.slot != -1)
                {
                    SetItem(item.Value);

                    // Only placed entries with a positive entry value count toward slotCur.
                    if (item.Value.entry > 0)
                    {
                        staticManager.mage.slotCur++;
                    }
                }
                else
                {
                    NotificationManager.instance.Additems(item.Value);
                }
            }
        }
    }

    public void SetItem(ItemInventory item)
    {
        // Slots at or past maxItemCount are ignored, so locked cells never receive items.
        if (item.slot < maxItemCount)
        {
            mItems[item.slot].toInventory(item);
        }
    }

    public void ClearItem(int slot)
    {
        if (slot < maxItemCount)
        {
            mItems[slot].Clear();
        }
    }
}
