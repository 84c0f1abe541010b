/*
 * Rerolls the queued numbers, drops numbers from the end until the nonzero count fits the longest
 * empty run, and sets the drag limit to the new nonzero count.
 */
using UnityEngine;

public class PuzzleSkill_BlockChanger : BasePuzzleSkill {
	public override void Run(){
		if(IsUsable()){
			base.Run();
			Singleton<NextBlockManager>.Instance.ChangeCurrentNumbers(false);
			int tempMaxLength = Singleton<BlockStageManager>.Instance.GetMaxLengthOfContinousEmptyBlock();
			int[] tempArray = Singleton<NextBlockManager>.Instance.currentNumbers.ToArray();
			// Only nonzero entries count as blocks, so [3, 0, 2] gives 2.
			int currentLength = 0; 
			for (int i=0; i<tempArray.Length; i++) {
				if (tempArray[i] != 0) {
					currentLength++;
				}
			}
			if (tempMaxLength < currentLength) {
				Singleton<NextBlockManager>.Instance.CutOutLastNumber(currentLength - tempMaxLength, false);
			}
			int current = 0;
			// Counts again after the cut because CutOutLastNumber changed the queue.
			tempArray = Singleton<NextBlockManager>.Instance.currentNumbers.ToArray();
			for (int i=0; i<tempArray.Length; i++) {
				if (tempArray[i] != 0) {
					current++;
				}
			}

			Singleton<BlockInterfaceManager>.Instance.DragLengthLimit = current;

			Singleton<NextBlockManager>.Instance.ShowCurrentNumber();

			SkillExecute();
		}
	}
}
