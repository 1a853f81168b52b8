/*
 * Lists the items needed for one upgrade step. ShowPanel destroys the rows it made last time, then
 * clones one row per required item from a template. It fills each row's icon, name and
 * owned/required count from UpgradeManager. The rows are kept in panels, so the next call removes
 * exactly those rows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShowReinforcePanel : MonoBehaviour
{
    [SerializeField] private UpgradeManager _upgradeManager;
    [SerializeField] private GameObject rScrollPanel;
    public Transform parentTransform;

    [SerializeField] private Rito.InventorySystem.Inventory inventory;

    [SerializeField] private BlackSmithSystem BlackSmithSystem;
    List<GameObject> panels = new List<GameObject>();


    /// <summary>
    /// The step comes first here; MakePanel takes the recipe first.
    /// </summary>
    public void ShowPanel(int stepIndex, int recipeIndex)
    {
        // The template is active only while it is cloned, so the clones are active and the
        // template stays hidden.
        rScrollPanel.SetActive(true);
        MakePanel(recipeIndex, stepIndex, panels, rScrollPanel, parentTransform);
        rScrollPanel.SetActive(false);

    }

    void MakePanel(int rindex, int stepIndex, List<GameObject> panels, GameObject rScrollPanel, Transform parentTransform)
    {
        var length = _upgradeManager.ReturnRequiredItemsLength(rindex, stepIndex);
        // The old rows are removed at the end of the frame, and the list is cleared right away so
        // that it holds only the rows built below.
        foreach (var panel in panels)
        {
            Destroy(panel);
        }
        panels.Clear();
        for (int i = 0; i < length; i++)
        {
            GameObject panel = Instantiate(rScrollPanel, parentTransform);
            // Each row sits 70 units below the previous one, starting at y 0.
            panel.transform.localPosition = new Vector3(0, i * -70, 0);
            panel.name = "Panel " + (i + 1);

            panels.Add(panel);

            Image rmImage = panel.transform.Find("RMImage").GetComponent<Image>();
            TextMeshProUGUI rmText = panel.transform.Find("RMText").GetComponent<TextMeshProUGUI>();
            TextMeshProUGUI showRM = panel.transform.Find("ShowRM").GetComponent<TextMeshProUGUI>();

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
                // The owned count is worked out again for every row by a requirement check on a
                // freshly built item array, and it is shown as "(owned/required)".
                showRM.text = "(" + _upgradeManager.ReturnItemCount(rindex, stepIndex, i, BlackSmithSystem.GetItemDataArray(inventory.GetCapacity()), inventory) + "/" + _upgradeManager.ReturnRequiredQuantity(rindex, stepIndex, i) + ")";
            }
        }
    }
}
