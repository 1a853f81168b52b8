/*
 * Sits in front of an array of UpgradeRecipe assets indexed by recipe. UpgradeItem checks one
 * step's requirements against the player's items. On success it gives the resulting item to
 * BlackSmithSystem and consumes the ingredients; on failure a popup reports the missing
 * ingredients. The upgrade flag keeps the last outcome for ReturnUpgrade, and the Return methods
 * pass UI lookups through to a recipe.
 */
using UnityEngine;

public class UpgradeManager : MonoBehaviour
{
    [SerializeField] private UpgradeRecipe[] upgradeRecipes; // 업그레이드 레시피 배열
    private bool upgrade;
    [SerializeField] private BlackSmithSystem _RSystem;
    [SerializeField] private PopupText _PopupText;

    // 플레이어가 업그레이드 요청을 하는 메서드
    public void UpgradeItem(int recipeIndex, int stepIndex, Rito.InventorySystem.ItemData[] playerItems, Rito.InventorySystem.Inventory _inventory)
    {
        // Only this method checks the recipe index; the lookup methods below index the array
        // directly and throw IndexOutOfRangeException when it is out of range.
        if (recipeIndex < 0 || recipeIndex >= upgradeRecipes.Length)
        {
            Debug.LogError("잘못된 레시피 인덱스입니다.");
            return;
        }
        // Cleared before the check, so a failed check reads false. The early return above leaves
        // the earlier value in place.
        upgrade = false;
        UpgradeRecipe recipe = upgradeRecipes[recipeIndex];
        if (recipe.CheckRequirements(stepIndex, playerItems, _inventory))
        {
            // 업그레이드 성공 시 생성된 아이템을 받음
            Rito.InventorySystem.ItemData resultingItem = recipe.GetResultingItem(stepIndex);
            
            // The result is saved before the ingredients are taken, and the removal reuses the
            // same playerItems array that passed the check.
            CreateItem(resultingItem);  // 생성된 아이템을 인벤토리에 추가
            recipe.GetResultingItemDelete(stepIndex, playerItems, _inventory);
            upgrade=true;
        }
        else
        {
            _PopupText.Lackingredients();
            
        }
    }
    public bool ReturnUpgrade() { return upgrade; }
    public int ReturnRequiredItemsLength(int rindex, int stepIndex)
    {
        UpgradeRecipe recipe = upgradeRecipes[rindex];
        return recipe.GetRequiredItemsLength(stepIndex);
    }
    public Rito.InventorySystem.ItemData ReturnRequiredItem(int rindex, int stepIndex, int itemIndex)
    {
        UpgradeRecipe recipe = upgradeRecipes[rindex];
        return recipe.GetRequiredItem(stepIndex, itemIndex);
    }
    public int ReturnRequiredQuantity(int rindex, int stepIndex, int itemIndex)
    {
        UpgradeRecipe recipe = upgradeRecipes[rindex];
        return recipe.GetRequiredQuantity(stepIndex, itemIndex);
    }
    /// <summary>
    /// GetItemCount reads the counts that CheckRequirements caches on the shared recipe asset, so
    /// the check must run first, on the same step.
    /// </summary>
    public int ReturnItemCount(int recipeIndex, int stepIndex, int index, Rito.InventorySystem.ItemData[] playerItems, Rito.InventorySystem.Inventory _inventory)
    {
        UpgradeRecipe recipe = upgradeRecipes[recipeIndex];
        recipe.CheckRequirements(stepIndex, playerItems, _inventory);
        return recipe.GetItemCount(index);
    }
    public Rito.InventorySystem.ItemData ReturnResultingItem(int recipeIndex, int stepIndex)
    {
        UpgradeRecipe recipe = upgradeRecipes[recipeIndex];
        return recipe.GetResultingItem(stepIndex);
    }

    /// <summary>
    /// Returns how many steps the recipe has.
    /// </summary>
    public int ReturnRecipeLength(int recipeIndex)
    {
        UpgradeRecipe recipe = upgradeRecipes[recipeIndex];
        return recipe.GetStepLength();
    }
    private void CreateItem(Rito.InventorySystem.ItemData itemData)
    {
        // Hands the created item to BlackSmithSystem, then passes what LoadRein returns into
        // GetItemIndex.
        _RSystem.SaveRein(itemData);
        Debug.Log(itemData.name + "이(가) 생성되었습니다.");
        _RSystem.GetItemIndex(_RSystem.LoadRein());
    }
}
