/*
 * When the skill is usable and the current block sequence has two or more blocks, it cuts the last
 * number and caps dragging at the nonzero numbers left; otherwise it shows a toast and cancels.
 */
using UnityEngine;

public class PuzzleSkill_BlockCutter : BasePuzzleSkill {

	public override void Run(){
		if(IsUsable()){
			base.Run();

			if (Singleton<NextBlockManager>.Instance.CurrentBlockLength >= 2) {
				Singleton<NextBlockManager>.Instance.CutOutLastNumber(1, true);
				int current = 0;
				int[] tempArray = Singleton<NextBlockManager>.Instance.currentNumbers.ToArray();
				// Zeros are skipped, so [3,5,0] gives a drag limit of 2.
				for (int i=0; i<tempArray.Length; i++) {
					if (tempArray[i] != 0) {
						current++;
					}
				}
				Singleton<BlockInterfaceManager>.Instance.DragLengthLimit = current;

				SkillExecute();
			}
			else {
				Debug.Log("2개 이상 블록 배열에만 사용 가능!");
				Singleton<ToastPopupManager>.Instance.Show("현재 블록 배열이 2개 이상일때만 사용가능합니다.");
				Cancel();
			}
		}
	}
}
