using UnityEngine;

/// <summary>
/// Blacksmith's view of the inventory; keeps the item reinforced last.
/// </summary>
public class BlackSmithSystem : MonoBehaviour
{
    [SerializeField] private Rito.InventorySystem.Inventory inventory;
    private Rito.InventorySystem.ItemData reinItem; // 마지막으로 강화된 아이템

    /// <summary>
    /// The index is the slot number; an empty slot gives null.
    /// </summary>
    public Rito.InventorySystem.ItemData[] GetItemDataArray(int capacity)
    {
        Rito.InventorySystem.ItemData[] items = new Rito.InventorySystem.ItemData[capacity];
        for (int i = 0; i < capacity; i++)
        {
            items[i] = inventory.GetItemData(i);
        }
        return items;
    }

    /// <summary>
    /// Puts the reinforced item into the inventory and keeps it as the last one.
    /// </summary>
    public void SaveRein(Rito.InventorySystem.ItemData itemData)
    {
        reinItem = itemData;
        inventory.Add(itemData, 1);
    }

    public Rito.InventorySystem.ItemData LoadRein()
    {
        return reinItem;
    }

    /// <summary>
    /// The slot that holds the item, -1 where none does.
    /// </summary>
    public int GetItemIndex(Rito.InventorySystem.ItemData itemData)
    {
        for (int i = 0; i < inventory.GetCapacity(); i++)
        {
            if (inventory.GetItemData(i) == itemData) return i;
        }
        return -1;
    }
}
