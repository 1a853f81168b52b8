/*
 * Merges resource stacks in the inventory. GetItemDataArray takes every resource slot out and sums
 * the amounts per item data. InvenCleaning then adds each total back with one Add call per kind.
 * Slots that hold non-resource items are left in place.
 */
using System.Collections.Generic;
using UnityEngine;

public class InvenCheck : MonoBehaviour
{
    [SerializeField] private Rito.InventorySystem.Inventory inventory;
    List<Rito.InventorySystem.ItemData> itemList = new List<Rito.InventorySystem.ItemData>();
    List<int> itemCount = new List<int>();

    public void InvenCleaning()
    {
        GetItemDataArray(inventory.GetCapacity());
        for (int i = 0; i < itemList.Count; i++)
        {
            inventory.Add(itemList[i], itemCount[i]);
        }
    }

    public void GetItemDataArray(int capacity)
    {
        // itemList and itemCount are parallel lists, so an index in one matches the same index in
        // the other, and both are cleared together.
        itemList.Clear();
        itemCount.Clear();
        for (int i = 0; i < capacity; i++)
        {
            Rito.InventorySystem.ItemData itemData = inventory.GetItemData(i);
            if(itemData != null)
            {
                if (inventory.GetItemData(i) is Rito.InventorySystem.ResourceItemData) 
                {
                    if (!itemList.Contains(itemData))
                    {
                        itemList.Add(itemData);
                        itemCount.Add(inventory.GetCurrentAmount(i));
                        inventory.Remove(i);
                    }
                    else
                    {
                        int index = itemList.IndexOf(itemData);
                        // Example: two slots holding 3 and 5 of the same resource give one entry
                        // with count 8, and both slots are removed.
                        itemCount[index] += inventory.GetCurrentAmount(i);
                        inventory.Remove(i);
                    }
                }
            }
            
        }
    }
}
