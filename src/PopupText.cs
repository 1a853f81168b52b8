using TMPro;
using UnityEngine;

/// <summary>
/// Popup of the blacksmith window, shown when an upgrade lacks ingredients.
/// </summary>
public class PopupText : MonoBehaviour
{
    public GameObject popup;
    public TextMeshProUGUI popupText;

    public void Lackingredients()
    {
        popup.SetActive(true);
        popupText.text = "재료가 부족합니다.";
    }
}
