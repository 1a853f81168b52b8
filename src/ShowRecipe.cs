/*
 * Drives a recipe window. The r1–r3 buttons choose a step (0–2) and the equipment buttons choose
 * an index (0–3), and each click redraws the window. UpdateRecipeDisplay clears the rows, clones
 * one row per required item from the rScrollPanel template, fills in the icon, name and
 * owned/required count, and then shows the resulting item's icon and name. The equipment index
 * goes to UpgradeManager as the recipe index, and the recipe button's index goes as the step
 * index.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;

public class ShowRecipe : MonoBehaviour
{
    //레시피 버튼
    public Button r1;  // 첫 번째 레시피 버튼
    public Button r2;  // 두 번째 레시피 버튼
    public Button r3;  // 세 번째 레시피 버튼
    public Button weapon;
    public Button helmet;
    public Button armor;
    public Button shoes;

    public GameObject showRecipe;  // 레시피 창을 보여주는 오브젝트

    public Image resultImage;  // 레시피 결과로 나오는 아이템의 이미지
    public TextMeshProUGUI resultText;  // 레시피 결과로 나오는 아이템의 이름

    [SerializeField] private GameObject rScrollPanel;
    [SerializeField] private UpgradeManager _upgradeManager;
    [SerializeField] private Rito.InventorySystem.Inventory inventory;
    [SerializeField] private BlackSmithSystem BlackSmithSystem;
    public Transform parentTransform;
    /// <summary>
    /// Both selections start at 0, so the window first opens on recipe 0, step 0.
    /// </summary>
    private int selectedRecipe = 0;  // 선택된 레시피의 인덱스
    private int selectedEquipment = 0;  // 선택된 장비의 인덱스

    List<GameObject> panels = new List<GameObject>();

    private void Start()
    {
        // 버튼 클릭 이벤트에 리스너 추가
        r1.onClick.RemoveAllListeners();
        // RemoveAllListeners clears only listeners added from script, so any listeners set in the
        // Inspector still fire. Each lambda passes a fixed index.
        r1.onClick.AddListener(() => OnRecipeButtonClick(0));

        r2.onClick.RemoveAllListeners();
        r2.onClick.AddListener(() => OnRecipeButtonClick(1));

        r3.onClick.RemoveAllListeners();
        r3.onClick.AddListener(() => OnRecipeButtonClick(2));

        weapon.onClick.RemoveAllListeners();
        weapon.onClick.AddListener(() => OnEquipmentButtonClick(0));

        helmet.onClick.RemoveAllListeners();
        helmet.onClick.AddListener(() => OnEquipmentButtonClick(1));

        armor.onClick.RemoveAllListeners();
        armor.onClick.AddListener(() => OnEquipmentButtonClick(2));

        shoes.onClick.RemoveAllListeners();
        shoes.onClick.AddListener(() => OnEquipmentButtonClick(3));

        

        
    }

    public void OnClickShowRecipe()
    {
        if (showRecipe != null)
        {
            // Flips the window's visibility; rows are rebuilt only when it opens, not when it
            // closes.
            bool isActive = !showRecipe.activeSelf;
            showRecipe.SetActive(isActive);
            

            if (showRecipe.activeSelf)
            {
                UpdateRecipeDisplay();  // 레시피 창이 활성화될 때 레시피를 갱신
            }
        }
    }




    public void OnRecipeButtonClick(int recipeNumber)
    {
        selectedRecipe = recipeNumber;
        UpdateRecipeDisplay();  // 선택된 레시피에 따라 레시피 창을 갱신
    }

    public void OnEquipmentButtonClick(int equipmentType)
    {
        selectedEquipment = equipmentType;
        UpdateRecipeDisplay();  // 선택된 장비에 따라 레시피 창을 갱신
    }
    public void UpdateRecipe()
    {
        UpdateRecipeDisplay();
    }

    private void UpdateRecipeDisplay()
    {
        // The template is switched on while it is cloned so the clones start active, and switched
        // off afterward so the template itself stays hidden.
        rScrollPanel.SetActive(true);
        // selectedEquipment goes into the recipe slot and selectedRecipe into the step slot, which
        // matches UpgradeManager's (recipe, step) order.
        MakePanel(selectedEquipment, selectedRecipe, panels, rScrollPanel, parentTransform);
        resultImage.sprite = _upgradeManager.ReturnResultingItem(selectedEquipment, selectedRecipe).IconSprite;
        resultText.text = _upgradeManager.ReturnResultingItem(selectedEquipment, selectedRecipe).Name;
        rScrollPanel.SetActive(false);
    }
    void MakePanel(int rindex, int stepIndex, List<GameObject> panels, GameObject rScrollPanel, Transform parentTransform)
    {
        var length = _upgradeManager.ReturnRequiredItemsLength(rindex, stepIndex);

        // Destroy takes effect at the end of the frame, so the children can still be walked here.
        // Any child whose name contains "Set" survives the clearing.
        foreach (Transform child in parentTransform)
        {
            // "Set"이 이름에 포함되지 않는 오브젝트만 삭제
            if (!child.name.Contains("Set"))
            {
                Destroy(child.gameObject);
            }
        }

        for (int i = 0; i < length; i++)
        {
            GameObject panel = Instantiate(rScrollPanel, parentTransform);
            // Rows stack downward 70 units apart: row 0 at y 0, row 1 at y -70, row 2 at y -140.
            panel.transform.localPosition = new Vector3(0, i * -70, 0);
            panel.name = "Panel " + (i + 1);

            panels.Add(panel);

            Image rmImage = panel.transform.Find("RMImage").GetComponent<Image>();
            TextMeshProUGUI rmText = panel.transform.Find("RMText").GetComponent<TextMeshProUGUI>();
            TextMeshProUGUI showRM = panel.transform.Find("ShowRM").GetComponent<TextMeshProUGUI>();

            // Each field is filled only when its component was found, so a template without one of
            // them still produces rows.
            if (rmImage != null)
            {
                rmImage.sprite = _upgradeManager.ReturnRequiredItem(rindex, stepIndex, i).IconSprite;
            }

            if (rmText != null)
            {
                rmText.text = _upgradeManager.ReturnRequiredItem(rindex, stepIndex, i).Name;
            }

            if (showRM != null)
            {
                // Shows "(owned/required)", for example "(3/5)". For each row, the owned amount
                // comes from ReturnItemCount, which reruns the requirement check against a fresh
                // item array built from the inventory.
                showRM.text = "("+_upgradeManager.ReturnItemCount(rindex, stepIndex, i, BlackSmithSystem.GetItemDataArray(inventory.GetCapacity()), inventory) + "/" + _upgradeManager.ReturnRequiredQuantity(rindex, stepIndex, i) + ")";
            }
        }
    }
}
