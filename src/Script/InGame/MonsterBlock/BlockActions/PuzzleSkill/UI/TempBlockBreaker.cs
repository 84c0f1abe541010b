/*
 * SP-gated button that clears one chosen block. Start subscribes to SP changes to toggle the
 * button. A click in PUZZLE state shows the ready UI and opens BLOCK_SELECT, and a selection
 * clears the block and spends requiredSP. OnCancel hides the ready UI and has
 * BlockInterfaceManager end the selection.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TempBlockBreaker : MonoBehaviour
{
    public float requiredSP;
    public HXCharacterBehaviour player;

    public Button thisButton;

    public RectTransform SkillReadyUI;

    // Start is called before the first frame update
    void Start()
    {
        thisButton = GetComponent<Button>();
        player = Singleton<BattleManager>.Instance.player;

        player.ability.AddPointListener(CharacterAbility.CharacterPointType.SP, OnPlayerSPChanged);
        // Sets the button from the current SP before any change arrives.
        OnPlayerSPChanged(player.ability.currentSP, player.ability.maxSP);
    }

    public void OnSkillButtonClick()
    {
        if (Singleton<PlayManager>.Instance.currentState == GameState.PUZZLE)
        {
            SkillReadyUI.gameObject.SetActive(true);
            Singleton<BlockInterfaceManager>.Instance.SetInterfaceState(true, BlockInterfaceManager.Mode.BLOCK_SELECT, 1, OnBlockSelected);
        }
    }

    private void OnPlayerSPChanged(float current, float max)
    {
        // Enabled when SP meets the cost, e.g. requiredSP 30 with exactly 30 SP is enabled.
        if (requiredSP <= current)
        {
            thisButton.interactable = true;
        }
        else
        {
            thisButton.interactable = false;
        }
    }

    private void OnBlockSelected(bool selected, List<HexagonBlock> block)
    {
        if (selected)
        {
            block[0].ClearImmediate();
            block[0].ClearBlock(block[0].BlockLevel);
            SkillReadyUI.gameObject.SetActive(false);
            // SP is spent only after a block is cleared, so opening and cancelling cost nothing.
            player.ability.UseSP(requiredSP);
        }
    }

    public void OnCancel()
    {
        SkillReadyUI.gameObject.SetActive(false);
        Singleton<BlockInterfaceManager>.Instance.CancelLast();
    }

}
