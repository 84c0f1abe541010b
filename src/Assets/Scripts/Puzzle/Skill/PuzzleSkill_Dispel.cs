/*
 * Lets the player pick any cell and removes its buffer. Run shows a guide panel and opens
 * SELECT_ANYWHERE selection for one cell. Picking a buffered block breaks its buffer, closes the
 * panel and pays the cost. Picking an unbuffered block reopens the same selection, so the skill
 * waits until the player hits a buffered block or cancels.
 */
using UnityEngine;

public class PuzzleSkill_Dispel : BasePuzzleSkill {
	public TranslateTextData SkillGuideTextData;

	private HexagonBlock currentBlock;

	public override void Run(){
		if(IsUsable()){
			base.Run();
			
			Singleton<GameUIManager>.Instance.puzzleSkillPreparePanel.ShowPanel( GameDatabase<TextData, TranslateTextDataManager>.Instance.GetText(SkillGuideTextData)
				, OnCancel);			
			Singleton<BlockInterfaceManager>.Instance.SetInterfaceState(true, BlockInterfaceManager.Mode.SELECT_ANYWHERE, 1, OnBlockSelected);

		}
	}
	
	
	public void OnCancel(){
		Singleton<BlockInterfaceManager>.Instance.CancelLast();
		Cancel();
	}
	
	void OnBlockSelected(bool selected, System.Collections.Generic.List<HexagonBlock> blockList){
		if(selected){
			if(blockList[0].IsBuffExist()){
				blockList[0].BreakBufferImmediate();
				blockList[0].BreakBufferAnimation();
				Singleton<GameUIManager>.Instance.puzzleSkillPreparePanel.ClosePanel();
				SkillExecute();
			}else{
				Singleton<BlockInterfaceManager>.Instance.SetInterfaceState(true, BlockInterfaceManager.Mode.SELECT_ANYWHERE, 1, OnBlockSelected);
			}
		}
	}
}
