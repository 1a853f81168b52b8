/*
 * Defines an upgrade recipe asset as a series of steps. Each step has parallel arrays of required
 * items and quantities, plus one resulting item. CheckRequirements tallies how much of each
 * required item the player holds and caches the totals for GetItemCount. GetResultingItemDelete
 * consumes the ingredients, treating resource items as stacks with an amount and other items as
 * one per slot. Both scans use an item's position in playerItems as its inventory slot number. The
 * getters guard the step index and log an error on a bad one.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewUpgradeRecipe", menuName = "Inventory/UpgradeRecipe")]
public class UpgradeRecipe : ScriptableObject
{
    /// <summary>
    /// RequiredItems and RequiredQuantities are read at the same index, so RequiredQuantities needs
    /// at least as many entries as RequiredItems.
    /// </summary>
    [System.Serializable]
    public class UpgradeStep
    {
        [Header("필요한 아이템")]
        public Rito.InventorySystem.ItemData[] RequiredItems; // 필요한 아이템
        [Header("필요 개수")]
        public int[] RequiredQuantities; // 필요한 개수
        [Header("업그레이드 후 아이템")]
        public Rito.InventorySystem.ItemData ResultingItem; // 업그레이드 후 생성되는 아이템
    }

    [Header("업그레이드 단계")]
    public UpgradeStep[] UpgradeSteps; // 업그레이드 단계 배열
    /// <summary>
    /// Unity does not serialize this private field, so it is null until CheckRequirements runs.
    /// After that it holds the counts for the step checked last.
    /// </summary>
    private int[] itemCounts;

    public bool CheckRequirements(int stepIndex, Rito.InventorySystem.ItemData[] playerItems, Rito.InventorySystem.Inventory _inventory)
    {
        if (stepIndex < 0 || stepIndex >= UpgradeSteps.Length)
        {
            Debug.LogError("잘못된 단계 인덱스입니다.");
            return false;
        }

        UpgradeStep step = UpgradeSteps[stepIndex];
        bool canUpgrade = true;
        // A new array sized to this step's required items replaces the counts from any earlier
        // check.
        itemCounts = new int[step.RequiredItems.Length];
        for (int i = 0; i < step.RequiredItems.Length; i++)
        {
            int count = 0;
            int slotNum = 0;
            // slotNum must advance for every slot, empty ones included, so it stays aligned with
            // inventory slot numbers.
            foreach (Rito.InventorySystem.ItemData item in playerItems)
            {
                
                // A matching resource slot adds its stack amount, and any other matching slot adds
                // 1. Example: iron is needed 5 times and the player has slots holding 3 and 4; the
                // count is 7, which is at least 5, so the item passes and 7 is cached.
                if(item is Rito.InventorySystem.ResourceItemData)
                {
                    if (item == step.RequiredItems[i])
                    {

                        count += _inventory.GetCurrentAmount(slotNum);
                    }
                }
                else
                {
                    if (item == step.RequiredItems[i]) count += 1;
                }
                
                
                slotNum++;
            }
            itemCounts[i] = count;
            // Every required item is still tallied after one falls short, so itemCounts is
            // complete for the owned/required display.
            if (count < step.RequiredQuantities[i]) canUpgrade = false;
        }

        if (!canUpgrade) return false;
        return true;
    }

    public int GetItemCount(int index)
    {
        if (index < 0 || index >= itemCounts.Length)
        {
            Debug.LogError("잘못된 인덱스입니다.");
            // -1 marks an index outside the cached counts; a real tally is never negative.
            return -1;
        }
        return itemCounts[index];
    }

    public int GetRequiredItemsLength(int stepIndex)
    {
        if (stepIndex < 0 || stepIndex >= UpgradeSteps.Length)
        {
            Debug.LogError("잘못된 단계 인덱스입니다.");
            return 0;
        }

        // Returns 0 for a bad step, so callers that loop over this length build no rows.
        return UpgradeSteps[stepIndex].RequiredItems.Length;
    }
    public Rito.InventorySystem.ItemData GetRequiredItem(int stepIndex, int itemIndex)
    {
        if (stepIndex < 0 || stepIndex >= UpgradeSteps.Length)
        {
            Debug.LogError("잘못된 단계 인덱스입니다.");
            return null;
        }

        // itemIndex is not checked, so an out-of-range value throws IndexOutOfRangeException.
        return UpgradeSteps[stepIndex].RequiredItems[itemIndex];
    }
    public int GetRequiredQuantity (int stepIndex, int itemIndex)
    {
        if (stepIndex < 0 || stepIndex >= UpgradeSteps.Length)
        {
            Debug.LogError("잘못된 단계 인덱스입니다.");
            return 0;
        }

        // Read at the same itemIndex as RequiredItems, and not bounds-checked either.
        return UpgradeSteps[stepIndex].RequiredQuantities[itemIndex];
    }
    public int GetStepLength()
    {
        return UpgradeSteps.Length;
    }
    public Rito.InventorySystem.ItemData GetResultingItem(int stepIndex)
    {
        if (stepIndex < 0 || stepIndex >= UpgradeSteps.Length)
        {
            Debug.LogError("잘못된 단계 인덱스입니다.");
            return null;
        }

        return UpgradeSteps[stepIndex].ResultingItem;
    }
    public void GetResultingItemDelete(int stepIndex, Rito.InventorySystem.ItemData[] playerItems, Rito.InventorySystem.Inventory _inventory)
    {
        // This method has no step guard, so UpgradeItem calls it only after CheckRequirements has
        // passed for the same step.
        UpgradeStep step = UpgradeSteps[stepIndex];
        for (int i = 0; i < step.RequiredItems.Length; i++)
        {
            int slotNum = 0;
            // The required quantity counts down as slots are used up.
            int needed = step.RequiredQuantities[i];
            int remainCount = 0;
            Rito.InventorySystem.ItemData remainCountItem = null;
            // 플레이어 아이템과 요구 아이템이 일치하는지 확인
            foreach (Rito.InventorySystem.ItemData item in playerItems)
            {
                if (item is Rito.InventorySystem.ResourceItemData)
                {
                    if (item == step.RequiredItems[i])
                    {
                        // A stack smaller than what is still needed is emptied, and the amount it
                        // held is subtracted from needed.
                        if (_inventory.GetCurrentAmount(slotNum) < needed)
                        {
                            // Example: 5 are needed and the first stack holds 3, so that slot is
                            // removed and needed drops to 2. The next stack holds 4, and 4 is more
                            // than 2, so the else branch keeps 2 as the remainder.
                            needed -= _inventory.GetCurrentAmount(slotNum);
                            _inventory.Remove(slotNum);
                            
                        }
                        else
                        {
                            if (_inventory.GetCurrentAmount(slotNum) > needed)
                            {
                                // The leftover amount and its item data are saved before the slot
                                // is removed, so that they can be added back below.
                                remainCount = _inventory.GetCurrentAmount(slotNum) - needed;
                                remainCountItem = _inventory.GetItemData(slotNum);
                            }
                            _inventory.Remove(slotNum);
                            _inventory.Add(remainCountItem, remainCount);
                            // The requirement is met, so the scan for this item stops.
                            break;
                        }
                    }
                }

                else
                {
                    // A matching non-resource slot counts as one unit: the slot is removed and
                    // needed drops by one.
                    if (item == step.RequiredItems[i])
                    {
                        // 레시피가 요구하는 숫자만큼 소모되도록 조정
                        _inventory.Remove(slotNum);

                        // 필요한 아이템 수 감소
                        needed--;


                    }
                    // Once enough are removed, the scan for this item stops.
                    if (needed == 0)
                    {
                        break;
                    }
                }
                // Not reached after a break, so the slot number stops at the slot that met the
                // requirement, and the next required item scans again from slot 0.
                slotNum++;
            }
        }
        
    }

}
