/*
 * Copies the next-block queue through NextBlockManager.Copy and then pays the cost.
 */
using UnityEngine;

public class PuzzleSkill_BlockCopy : BasePuzzleSkill {
	public override void Run(){
		if(IsUsable()){
			base.Run();

			Singleton<NextBlockManager>.Instance.Copy(); 

			SkillExecute();
		}
	}
}
