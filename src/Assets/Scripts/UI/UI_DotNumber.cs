/*
 * Shows an integer as a sprite from DotNumbers; a value without a matching sprite is still stored
 * while the image keeps its previous sprite. SetData truncates amount, ignores total and notifies
 * listeners.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_DotNumber : MonoBehaviour
{
    public Image NumberImage;
    public Sprite[] DotNumbers;

    int number;
    public int Number
    {
        set
        {
            number = value;
            if (number >= 0 && number < DotNumbers.Length && DotNumbers[value] != null)
            {
                NumberImage.sprite = DotNumbers[value];
            }
        }
        get
        {
            return number;
        }
    }

    public System.Action<int> OnNumberUpdated;

    public void SetData(float amount, float total)
    {
        Number = (int)amount;

        if (OnNumberUpdated != null)
        {
            OnNumberUpdated(Number);
        }
    }
}
