/*
 * Holds the image, name label and count label for one item entry; it has no logic of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TreasureBoxOpenItem : MonoBehaviour {

    public Image ItemImage;
    public TextMeshProUGUI ItemNameText;
    public TextMeshProUGUI ItemCountText;
}
