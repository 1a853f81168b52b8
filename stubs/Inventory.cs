// A small working replacement of the Rito.InventorySystem inventory, written from its callers in
// src/ (InvenCheck, UpgradeRecipe, UpgradeManager, ShowRecipe, ShowReinforcePanel).
using UnityEngine;

namespace Rito.InventorySystem
{
    public class ItemData : ScriptableObject
    {
        public string Name;
        public Sprite IconSprite;
    }

    /// <summary>
    /// A stackable item: one slot holds up to MaxAmount.
    /// </summary>
    public class ResourceItemData : ItemData
    {
        public int MaxAmount = 99;
    }

    /// <summary>
    /// A fixed number of slots; a resource slot holds an amount, any other item one unit a slot.
    /// </summary>
    public class Inventory : MonoBehaviour
    {
        [SerializeField] private (ItemData item, int amount)[] slots = new (ItemData, int)[12];

        public int GetCapacity()
        {
            return slots.Length;
        }

        /// <summary>
        /// null for an empty slot.
        /// </summary>
        public ItemData GetItemData(int index)
        {
            return slots[index].item;
        }

        public int GetCurrentAmount(int index)
        {
            return slots[index].amount;
        }

        public void Remove(int index)
        {
            slots[index] = (null, 0);
        }

        /// <summary>
        /// A resource first fills its stacks already there, then empty slots from the front; any
        /// other item takes one empty slot a unit. Returns what did not fit.
        /// </summary>
        public int Add(ItemData itemData, int amount)
        {
            if (itemData == null) return amount;
            int max = itemData is ResourceItemData resource ? resource.MaxAmount : 1;
            for (int i = 0; i < slots.Length && amount > 0; i++)
            {
                if (slots[i].item != itemData) continue;
                int moved = System.Math.Min(max - slots[i].amount, amount);
                slots[i].amount += moved;
                amount -= moved;
            }
            for (int i = 0; i < slots.Length && amount > 0; i++)
            {
                if (slots[i].item != null) continue;
                int moved = System.Math.Min(max, amount);
                slots[i] = (itemData, moved);
                amount -= moved;
            }
            return amount;
        }
    }
}
