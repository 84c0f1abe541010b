/*
 * Keeps an Image showing the sprite for the player's current character, applying it once on Awake
 * and again on every change event.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class UI_CharacterImageChanger : MonoBehaviour
{
    Image CharacterImage;

    private void Awake()
    {
        CharacterImage = GetComponent<Image>();

        OnCharacterChanged(PlayerDataManager.Instance.GetCurrentPlayCharacterId());
        PlayerDataManager.Instance.OnPlayCharacterChanged += OnCharacterChanged;
    }

    void OnCharacterChanged(string _id)
    {
		Debug.Log("플레이어 ID = " + _id);
        // The sprite key is the character id prefixed with "UI_SD_".
        CharacterImage.sprite = SpriteData.Instance.GetData("UI_SD_" + _id);
    }

    private void OnDestroy()
    {
        if(PlayerDataManager.Instance != null)
            PlayerDataManager.Instance.OnPlayCharacterChanged -= OnCharacterChanged;
    }
}
