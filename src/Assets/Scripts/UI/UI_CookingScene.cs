/*
 * Plays a cooking result sequence. CookingStart resets the ingredient to its recorded start
 * position and hides the close button and result text. It then plays the pot animation and starts
 * the coroutine. The coroutine hides the menu bar, moves the ingredient into the pot, plays the
 * success or failure particles, and shows a coloured result text. On success it then opens the
 * get-item panel with one itemId, and closing that panel closes this screen. On failure it shows
 * the close button instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
public class UI_CookingScene : MonoBehaviour
{
    public Animator IronPotAnim;

    public Image IronPotImage;

    public Image IngrediantImage;

    public ParticleSystem SuccessParticle;
    public ParticleSystem FailParticle;

    public TextMeshProUGUI CookingResultText;

    public Button CloseButton;

    public float IngrediantMoveDuration = 1.0f;

    Vector3 IngrediantStartPosition;
    private bool isCooking = false;
    
    private void Awake()
    {
        // Captured once in Awake, so every run starts the ingredient from the same world position.
        IngrediantStartPosition = IngrediantImage.transform.position;
    }

    public void CookingStart(Sprite ingrediantSprite, bool Success, string itemId)
    {
        // Returns without restarting while isCooking is set; OnCloseButtonClick clears the flag.
        if (isCooking)
        {
            return;
        }

        IronPotAnim.Play("Cooking_UI");

        IngrediantImage.sprite = ingrediantSprite;

        IngrediantImage.transform.position = IngrediantStartPosition;

        CloseButton.gameObject.SetActive(false);
        CookingResultText.gameObject.SetActive(false);

        StartCoroutine(Cooking(Success, itemId));
    }

    IEnumerator Cooking(bool Success, string itemId)
    {
        UIController.Instance.HideMenuBar();
        yield return new WaitForSeconds(0.5f);
        IngrediantImage.transform.DOMove(IronPotImage.transform.position, IngrediantMoveDuration);
        // Waits exactly as long as the move, so the particles play as the ingredient reaches the
        // pot.
        yield return new WaitForSeconds(IngrediantMoveDuration);
        if (Success)
        {
            SuccessParticle.Play();
        }
        else
        {
            FailParticle.Play();
        }

        yield return new WaitForSeconds(1.7f);

        if (Success)
        {
            CookingResultText.color = Color.green;
            CookingResultText.text = "조리 성공!";
        }
        else
        {
            CookingResultText.color = Color.red;
            CookingResultText.text = "조리 실패...";
        }
        CookingResultText.gameObject.SetActive(true);

        yield return new WaitForSeconds(1.0f);

        if (Success)
        {
            // On success, closing the item panel calls OnCloseButtonClick, so the close button is
            // never shown on this path.
            UI_GetItemEventPanel.Instance.SetItemData(new InventoryItemData(itemId, 1)).Show(() =>
            {
                OnCloseButtonClick();
            });
        }
        else
        {
            CloseButton.gameObject.SetActive(true);
        }
    }

    public void OnCloseButtonClick()
    {
        // Deactivating the object also stops any coroutine still running on it, and the menu bar
        // is shown again.
        gameObject.SetActive(false);
        isCooking = false;
        UIController.Instance.ShowMenuBar();
    }
}
