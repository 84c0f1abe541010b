/*
 * SP-gated button that raises one chosen block by a level. A click in PUZZLE state shows the ready
 * UI and opens BLOCK_SELECT. A chosen block below level 7 is upgraded, animated and charged
 * requiredSP, then handed to PuzzleProcessManager when the animation ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TempBlockUpgrader : MonoBehaviour
{
    public float requiredSP;
    public HXCharacterBehaviour player;

    public Button thisButton;
    public RectTransform SkillReadyUI;
    /// <summary>
    /// Set on selection and read back when the upgrade animation ends.
    /// </summary>
    public HexagonBlock currentBlock;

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
            // A level-7 pick changes nothing: no SP is spent and the ready UI stays shown.
            if (block[0].BlockLevel < 7)
            {
                currentBlock = block[0];
                block[0].UpgradeBlockLevelImmediate();
                block[0].monsterBlock.StartUpgradeAnimation(block[0].BlockLevel, OnUpgradeComplete);
                SkillReadyUI.gameObject.SetActive(false);
                // SP is spent on selection, before the animation finishes.
                player.ability.UseSP(requiredSP);
            }
        }
    }

    private void OnUpgradeComplete()
    {
        List<HexagonBlock> blocks = new List<HexagonBlock>();
        Queue<int> queue = new Queue<int>();
        blocks.Add(currentBlock);
        queue.Enqueue(currentBlock.BlockLevel);
        // Sends the one block with its new level as a queue of one, passing true where the puzzle
        // skills pass false.
        Singleton<PuzzleProcessManager>.Instance.SetBlocks(blocks, queue, true);
    }

    public void OnCancel()
    {
        SkillReadyUI.gameObject.SetActive(false);
        Singleton<BlockInterfaceManager>.Instance.CancelLast();
    }
}
