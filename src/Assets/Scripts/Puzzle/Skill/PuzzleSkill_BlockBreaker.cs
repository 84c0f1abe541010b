/*
 * Lets the player pick one block to destroy. Run shows a guide panel with OnCancel and opens
 * single-block selection. On a choice, the block is cleared, the panel closes, the effect and
 * sound play at the block, and only then is the cost paid. OnCancel drops the pending selection
 * and clears the running flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class PuzzleSkill_BlockBreaker : BasePuzzleSkill {
	public TranslateTextData SkillGuideTextData;

	public ParticleSystem BreakEffect;
	public AudioSource BreakSFX;

	public override void Run(){
		if(IsUsable()){
			base.Run();

			Singleton<GameUIManager>.Instance.puzzleSkillPreparePanel.ShowPanel( GameDatabase<TextData, TranslateTextDataManager>.Instance.GetText(SkillGuideTextData)
				, OnCancel);
			Singleton<BlockInterfaceManager>.Instance.SetInterfaceState(true, BlockInterfaceManager.Mode.BLOCK_SELECT, 1, OnBlockSelected);
		}
	}

	public void OnCancel(){
		Singleton<BlockInterfaceManager>.Instance.CancelLast();
		Cancel();
	}

	/// <summary>
	/// A failed selection does nothing here, so no cost is paid.
	/// </summary>
	void OnBlockSelected(bool selected, List<HexagonBlock> block){
		if(selected){
			
			block[0].ClearImmediate();
			block[0].ClearBlock(block[0].BlockLevel);
			Singleton<GameUIManager>.Instance.puzzleSkillPreparePanel.ClosePanel();
			BreakEffect.transform.position = block[0].transform.position;
			BreakEffect.Play();
			BreakSFX.Play();
			SkillExecute();
		}
	}

}
