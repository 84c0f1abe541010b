/*
 * Runs one puzzle turn. StartPuzzle measures the longest run of empty cells on the board. If there
 * is none, ieNoMoreSpace takes half the player's max HP, clears half the blocks and tries again;
 * otherwise the queued numbers are trimmed to fit and block placement opens with OnBlockSelected
 * as the callback. SetBlocks gives each placed block a level from the queue, and Progressing then
 * merges every group of three or more same-level blocks through MergeBlock. MergeBlock changes the
 * board data at once but only queues its animations on HXCommandQueue. ProceedTurn plays that
 * queue and then calls EndPuzzle or FinishProgressing. comboList counts the merges in one turn and
 * is shared by these steps.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PuzzleProcessManager : Singleton<PuzzleProcessManager> {

	/// <summary>
	/// OnBlockMoveAndCleared, OnBlockCleared and OnBlockMerged are handed to queued commands and
	/// fire as those commands play; the other events are raised directly by this class.
	/// </summary>
	public System.Action OnStartMerge;
	public System.Action OnPuzzleEnd;
	public System.Action OnNoMoreSpace;
	public System.Action OnSummoning;
	public System.Action<HexagonBlock> OnBlockMoveAndCleared;
	public System.Action<HexagonBlock> OnBlockCleared;
	public System.Action<BlockMergeData> OnBlockMergeCalculate;
	public System.Action<BlockMergeData> OnBlockMerged;

	[SerializeField] private PuzzleState state = PuzzleState.END;
	private bool IsInitialized = false;

	#region 퍼즐 설정 프로퍼티

	public PuzzleState State { 
		get { 
			return state; 
		} 
	}
	/// <summary>
	/// Holds one entry per merge in the current turn: the merging block's level before it is
	/// upgraded. It is emptied at each StartPuzzle.
	/// </summary>
	public List<int> comboList = new List<int>();

	public int comboCount{
		get{return comboList.Count;}
	}

	#endregion

	protected override void Start() {
		
	}

	#region 초기화

	public void Initialize() {
		if (IsInitialized) return;
		IsInitialized = true;

	}

	#endregion

	/// <summary>
	/// Only WAITING, END and GAME_OVER have side effects; MERGING and MERGE_FINISHED just record
	/// the state.
	/// </summary>
	void ChangeState(PuzzleState _state) {
		state = _state;

		switch (_state) {
			case PuzzleState.WAITING:
				Singleton<GameUIManager>.Instance.PuzzleScreenFade(false);
				break;
			case PuzzleState.MERGING:
				break;
			case PuzzleState.MERGE_FINISHED:
				break;
			case PuzzleState.END:
				PuzzleInterfaceEnable(false);
				break;
			case PuzzleState.GAME_OVER:
				Singleton<GameUIManager>.Instance.PuzzleScreenFade(true);
				break;
		}
	}

	#region 퍼즐 진행

	/// <summary>
	/// Does nothing when the interface is already in the requested state, so repeated calls don't
	/// replay the fade; the screen is faded whenever input is disabled.
	/// </summary>
	public void PuzzleInterfaceEnable(bool enable) {
		if (Singleton<BlockInterfaceManager>.Instance.EnableInterface != enable) {
			print("퍼즐 인터페이스 설정 : " + enable);
			Singleton<GameUIManager>.Instance.PuzzleScreenFade(!enable);
			Singleton<BlockInterfaceManager>.Instance.EnableInterface = enable;	
		}
	}

	public void StartPuzzle() {
		Singleton<GameUIManager>.Instance.SetPuzzleProgressPanel(false);

		if (IsInitialized == false)
			Initialize();

		comboList.Clear();

		//남은 공간이 없으면
		int maxLength = Singleton<BlockStageManager>.Instance.GetMaxLengthOfContinousEmptyBlock();

		if(maxLength == 0) {
			if (OnNoMoreSpace != null)
				OnNoMoreSpace();
			StartCoroutine(ieNoMoreSpace());

		}else{
			CheckNextBlockCutout(maxLength);
		}



		// This check runs on both branches. Because a coroutine runs synchronously until its first
		// yield, in the no-space case the attack block is made before any random clearing.
		if (Singleton<AttackBlockManager>.Instance.CheckCanMakeBlock()) {
			Singleton<AttackBlockManager>.Instance.MakeAttackBlock();
			Singleton<BlockStageManager>.Instance.UpdateAllBlocks();
		}
	}

	/// <summary>
	/// Fills PuzzleFullImage red, flashes it, deals absolute damage of half max HP (maxHP 200 gives
	/// 100 damage) and fades it out. It then either clears blocks and reopens placement, or ends
	/// the turn if the player died.
	/// </summary>
	IEnumerator ieNoMoreSpace(){
		Singleton<GameUIManager>.Instance.PuzzleFullImage.gameObject.SetActive(true);
		Singleton<GameUIManager>.Instance.PuzzleFullImage.fillAmount = 0f;
		Color _color = Color.red;
		Singleton<GameUIManager>.Instance.PuzzleFullImage.color = new Color(_color.r,_color.g,_color.b,0.8f);
		float delta = 0f;
		// fillAmount equals delta/0.5, so it rises from 0 toward 1 over about half a second and
		// never passes 1.
		while(delta <= 0.5f){
			Singleton<GameUIManager>.Instance.PuzzleFullImage.fillAmount = delta/0.5f;
			delta += Time.deltaTime;
			yield return null;
		}
		yield return new WaitForSeconds(0.2f);
		Singleton<GameUIManager>.Instance.PuzzleFullImage.color = new Color(_color.r,_color.g,_color.b,0.1f);
		yield return new WaitForSeconds(0.01f);
		Singleton<GameUIManager>.Instance.PuzzleFullImage.color = new Color(1f,1f,1f,1f);
		yield return new WaitForSeconds(0.05f);
		Singleton<GameUIManager>.Instance.PuzzleFullImage.color = new Color(_color.r,_color.g,_color.b,0.8f);
		yield return new WaitForSeconds(0.1f);
		Singleton<GameUIManager>.Instance.PuzzleFullImage.color = new Color(1f,1f,1f,0f);
		yield return new WaitForSeconds(0.1f);
		Singleton<GameUIManager>.Instance.PuzzleFullImage.color = _color;
		yield return new WaitForSeconds(0.25f);
		Singleton<BattleManager>.Instance.player.ability.AbsoluteDamage(Singleton<BattleManager>.Instance.player.ability.maxHP/2f);
		Singleton<GameUIManager>.Instance.PuzzleFullImage.DOFade(0f,1f);
		yield return new WaitForSeconds(1f);
		Singleton<GameUIManager>.Instance.PuzzleFullImage.gameObject.SetActive(false);

		if(Singleton<BattleManager>.Instance.player.controller.CurrentState != CharacterState.DEAD){
			List<HexagonBlock> blockTargets = new List<HexagonBlock>();
			blockTargets.Clear();
			blockTargets = Singleton<BlockStageManager>.Instance.GetAllBlockList();
			// Integer division: 7 blocks give 3 picks. Each pick is removed from the list, so no
			// block is picked twice. A buffered block that can't be broken still uses up a pick
			// and still shows the effect.
			int _clearCount = blockTargets.Count/2;
			for(int i = 0 ; i < _clearCount ; ++ i){
				if(blockTargets.Count == 0)
					break;
				HexagonBlock hb = blockTargets[UnityEngine.Random.Range(0, blockTargets.Count)];

				ParticleSystem p = Singleton<Effects>.Instance.GetEffect(EffectType.BLOCK_CLEAR);
				p.transform.position = hb.transform.position;
				p.Play();
				if(hb.IsBuffExist()){
					if(hb.IsBufferBreakable()){
						hb.ClearImmediate();
						hb.ClearBlock(hb.BlockLevel);		
					}
				}else{
					hb.ClearImmediate();
					hb.ClearBlock(hb.BlockLevel);					
				}
				blockTargets.Remove(hb);
				yield return new WaitForSeconds(0.05f);
			}
			yield return new WaitForSeconds(1f);
			// Measures the empty run again after clearing and opens placement for that length.
			CheckNextBlockCutout(Singleton<BlockStageManager>.Instance.GetMaxLengthOfContinousEmptyBlock());
		}else{
			FinishProgressing();
		}
	}


	/// <summary>
	/// Drops numbers from the end of the queue until it fits the empty run (4 queued, length 2: cut
	/// 2). It then opens BLOCK_PUTTING with a drag count equal to the remaining queue size.
	/// </summary>
	void CheckNextBlockCutout(int length){
		if (length < Singleton<NextBlockManager>.Instance.currentNumbers.Count) {
			Singleton<NextBlockManager>.Instance.CutOutLastNumber(Singleton<NextBlockManager>.Instance.currentNumbers.Count - length, true);
		}

		Singleton<BlockInterfaceManager>.Instance.SetInterfaceState(true, BlockInterfaceManager.Mode.BLOCK_PUTTING, Singleton<NextBlockManager>.Instance.currentNumbers.Count, OnBlockSelected);
		ChangeState(PuzzleState.WAITING);
	}

	/// <summary>
	/// Closes input and sets END. SP equal to the combo count is granted only for two or more
	/// merges, so 3 merges give +3 SP.
	/// </summary>
	void FinishProgressing(){
		print("퍼즐 검사 종료!");
		Singleton<BlockInterfaceManager>.Instance.SetInterfaceState(false, BlockInterfaceManager.Mode.BLOCK_PUTTING);
		ChangeState(PuzzleState.END);

		if(comboCount > 1)																							//콤보카운트가 1보다 크다면 SP를 추가해준다.
			Singleton<BattleManager>.Instance.player.ability.IncreaseSP(comboCount);

		if (OnPuzzleEnd != null)																					//퍼즐 턴이 끝나고 나서 발생시킬 이벤트
			OnPuzzleEnd();
	}

	/// <summary>
	/// Differs from FinishProgressing: no SP is granted, and the END state and OnPuzzleEnd wait
	/// until NextBlockManager.Next calls back.
	/// </summary>
	public void EndPuzzle(){
		Singleton<BlockInterfaceManager>.Instance.SetInterfaceState(false, BlockInterfaceManager.Mode.BLOCK_PUTTING);
		Singleton<NextBlockManager>.Instance.Next(() => { ChangeState(PuzzleState.END); if (OnPuzzleEnd != null) OnPuzzleEnd(); });
	}

	void OnBlockSelected(bool IsSuccess, List<HexagonBlock> blockList) {
		if (IsSuccess)
			SetBlocks(blockList, Singleton<NextBlockManager>.Instance.currentNumbers, true);
	}

	/// <summary>
	/// Dequeues one level per block, so levelQueue must hold at least blockList.Count items or
	/// Dequeue throws. Levels are set on the blocks at once, while their visuals are queued as
	/// commands. OnStartMerge fires only after every merge has been worked out.
	/// </summary>
	public void SetBlocks(List<HexagonBlock> blockList, Queue<int> levelQueue, bool makeNewBlocks = true) {
		for (int i=0;i< blockList.Count; i++) 
		{
			var _level = levelQueue.Dequeue();
			
			blockList [i].SetBlockLevel(_level);
			blockList [i].SetEdgeColor (Prefixes.LevelColors [_level]);

			HXCMD_SetBlockLevel cmd = new HXCMD_SetBlockLevel(blockList[i], _level, makeNewBlocks);
			Singleton<HXCommandQueue>.Instance.Enqueue(cmd);
		}
		Singleton<NextBlockManager>.Instance.CurrentBlocksClearAnimation();

		Progressing(blockList, makeNewBlocks);
		if (OnStartMerge != null)
			OnStartMerge();
	}

	/// <summary>
	/// Handles the placed blocks in HexagonBlockComparer order. Each block passes the next placed
	/// block to MergeBlock, so a chain doesn't absorb a block that still has its own turn in this
	/// loop. After the loop, ProceedTurn plays the queued commands and then calls EndPuzzle when
	/// new blocks are to be made, or FinishProgressing otherwise.
	/// </summary>
	void Progressing(List<HexagonBlock> blockList, bool makeNewBlocks) {
		HexagonBlockComparer comp = new HexagonBlockComparer();
		blockList.Sort(comp);

		ChangeState(PuzzleState.MERGE_FINISHED);
		for (int i=0;i<blockList.Count;i++) {
			HexagonBlock blockTarget = blockList[i];
			ChangeState(PuzzleState.MERGING);
			HexagonBlock neighborBlock = null;

			if (i + 1 < blockList.Count) {
				neighborBlock = blockList[i + 1];
			}

			List<HexagonBlock> result = GetMergeList(blockTarget);

			if (result != null && result.Count >= 3) {
				blockList[i].SetMergeBaseImmediate(true, Prefixes.LevelColors[blockTarget.BlockLevel]);
				MergeBlock(blockTarget, result, neighborBlock);
			}
			// MergeBlock has already upgraded the block's level, so the number limit uses the
			// level after the merge.
			Singleton<NextBlockManager>.Instance.SetNumberLimit(blockTarget.BlockLevel);
		}

		Singleton<BlockInterfaceManager>.Instance.SetInterfaceState(false, BlockInterfaceManager.Mode.BLOCK_PUTTING);

		if (makeNewBlocks) {
			Singleton<HXCommandQueue>.Instance.ProceedTurn(EndPuzzle);
		}
		else {
			Singleton<HXCommandQueue>.Instance.ProceedTurn(FinishProgressing);
		}
	}

	/// <summary>
	/// Merge check for one block, with no neighbor limit and no ProceedTurn afterward.
	/// </summary>
	public void CheckPuzzleMergeing(HexagonBlock block){
		ChangeState(PuzzleState.MERGING);
		List<HexagonBlock> result = GetMergeList(block);

		if(result != null && result.Count >= 3){
			MergeBlock(block, result);
		}

		Singleton<NextBlockManager>.Instance.SetNumberLimit(block.BlockLevel);
	}
	void OnMergeFinished() {
		ChangeState(PuzzleState.MERGE_FINISHED);
	}

	/// <summary>
	/// Visited flags and relativeDepth are reset across the stage before the null and level-0
	/// checks, so every call leaves them cleared. Groups under 3 return null.
	/// </summary>
	List<HexagonBlock> GetMergeList(HexagonBlock target) {
		List<HexagonBlock> returnList = new List<HexagonBlock>();

		Singleton<BlockStageManager>.Instance.ClearVisited();
		Singleton<BlockStageManager>.Instance.ClearRelativeDepth();
		if (target == null)
			return null;
		if(target.BlockLevel == 0)
			return null;

		target.MakeMatchedBlockList(target, target.BlockLevel, ref returnList, target);

		if(returnList.Count >= 3){
			return returnList;
		}
		return null;
	}

	/// <summary>
	/// Records the combo and queues a monster by level and group size. It then animates the group
	/// in two passes: a cover pass from depth 1 outward, then a move-and-clear pass from the
	/// deepest ring inward to block. Below level 7 the block is upgraded and may chain by calling
	/// this method again. At level 7 it clears its neighbors and itself instead.
	/// </summary>
	public void MergeBlock(HexagonBlock block, List<HexagonBlock> blockList, HexagonBlock neighborBlock = null)
	{
		int attackLevel = 0;
		comboList.Add(block.BlockLevel);
		BlockMergeData data = new BlockMergeData();
		data.MergeTargetBlock = block;
		data.BeforeLevel = block.BlockLevel;
		data.Combo = comboList.Count;

		HXCMD_BlockEdgeAni cmd2 = new HXCMD_BlockEdgeAni(block, true, Prefixes.LevelColors[block.BlockLevel]);
		Singleton<HXCommandQueue>.Instance.Enqueue(cmd2);

		attackLevel = block.BlockLevel;
		// At level 7 the count passed to AddMonsterToQueue also includes the block's non-empty
		// neighbors.
		if(block.BlockLevel != 7)
			Singleton<BattleManager>.Instance.AddMonsterToQueue(block.BlockLevel, blockList.Count );
		else
			Singleton<BattleManager>.Instance.AddMonsterToQueue(block.BlockLevel,blockList.Count + block.GetNonEmptyNeighborCount());
		
		// The largest relativeDepth in the group, which sets the number of passes; depths 1, 1, 2
		// give 2.
		int finalDepth = 0;
		for(int i=0;i<blockList.Count; i++)
		{
			if(blockList[i].relativeDepth > finalDepth)
				finalDepth = blockList[i].relativeDepth;

		}
		for(int i=1;i <= finalDepth;i++)
		{
			HXCMD_BlockCoverAni prevCMD = null;
			// Within one depth, every command except the last gets IsActiveImmediatly when the
			// next one is created.
			for(int j = 0;j<blockList.Count;j++)
			{
				
				HexagonBlock blockTarget = blockList[j];
				if(blockTarget.relativeDepth == i)
				{

					HexagonBlock pTarget = null;
					if(j + 1 < blockList.Count && blockTarget != block)
					{
						if(i == 1)
							pTarget = block;
						else
							pTarget = blockList[j+1];
					}
					else
					{
						pTarget = block;
					}

					// The duration shrinks as combos grow: 0.1 for the first merge, 0.05 for the
					// second.
					HXCMD_BlockCoverAni moveCmd = new HXCMD_BlockCoverAni(blockTarget, true, 0.1f/comboList.Count, Prefixes.LevelColors[blockTarget.BlockLevel]);
					if(prevCMD != null)
					{
						prevCMD.IsActiveImmediatly = true;
					}
					prevCMD = moveCmd;
					Singleton<HXCommandQueue>.Instance.Enqueue(moveCmd);

				}
			}
		}

		for(int i = finalDepth;i  > 0;i--)
		{
			HXCMD_BlockMoveClear prevCMD = null;
			for(int j = 0;j<blockList.Count;j++)
			{
				HexagonBlock blockTarget = blockList[j];
				if(blockTarget.relativeDepth == i)
				{
					HexagonBlock targetBlock = null;
					// Depth-1 blocks and the last list entry move into block; deeper blocks move
					// to the next list entry.
					if(j + 1 < blockList.Count && blockTarget != block)
					{
						if(i == 1)
							targetBlock = block;
						else
							targetBlock = blockList[j+1];
					}
					else
					{
						targetBlock = block;
					}
					HXCMD_BlockMoveClear moveCmd = new HXCMD_BlockMoveClear(blockTarget, targetBlock, OnBlockMoveAndCleared);
					if(prevCMD != null)
					{
						prevCMD.IsActiveImmediatly = true;
					}
					if(targetBlock == block)
						moveCmd.TargetPunch = true;
					Singleton<HXCommandQueue>.Instance.Enqueue(moveCmd);
					// The block is cleared in the data right away, so later GetMergeList calls
					// this turn see it as empty while its animation is still queued.
					blockTarget.ClearImmediate();
					prevCMD = moveCmd;
				}
			}
		}
		HXCMD_ShowComboCount combocmd = new HXCMD_ShowComboCount(comboCount);
		Singleton<HXCommandQueue>.Instance.Enqueue(combocmd);
		
		HXCharacterController monsterControl = Singleton<BattleManager>.Instance.GetBattleMonsterController(attackLevel);
		// Uses the last BattleMonsterList index for the summon position, after AddMonsterToQueue
		// above.
		HXCMD_Summoning monsterSummoning = new HXCMD_Summoning(monsterControl, block, attackLevel, Singleton<BattleManager>.Instance.GetSummonigPosition(Singleton<BattleManager>.Instance.BattleMonsterList.Count - 1 ), OnSummoning);
		// Counts IsPowerUp flags on block and on every group entry; block plus two flagged group
		// members give 3.
		int powerUpLevel = 0;

		if(block.monsterBlock.IsPowerUp){
			powerUpLevel += 1;
		}

		for(int i = 0; i < blockList.Count ; ++ i){
			if(blockList[i].monsterBlock.IsPowerUp){
				powerUpLevel += 1;			
			}
		}
		monsterControl.ability.PowerUpLevel = powerUpLevel;

		if (block.BlockLevel != 7) {
			block.UpgradeBlockLevelImmediate();
			data.MergeBlockCount += blockList.Count;

			HXCMD_BlockUpgrade cmd = new HXCMD_BlockUpgrade(block.BlockLevel, block, data, monsterSummoning);
			if (neighborBlock != null) {
				print("다음블럭 있음");
				List<HexagonBlock> result = GetMergeList(block);

				// The chain continues only if the new group leaves out the next placed block.
				// Otherwise that block's own Progressing iteration handles the group.
				if (result != null && !result.Contains(neighborBlock)) {
					if (result.Count >= 3) {
						// The upgrade command is queued before the recursive merge, so the upgrade
						// plays before the next merge's animations.
						Singleton<HXCommandQueue>.Instance.Enqueue(cmd);
						MergeBlock(block, result, neighborBlock);
						HXCMD_BlockEdgeAni cmd3 = new HXCMD_BlockEdgeAni(block, false, block.monsterBlock.edgeImage.color);
						Singleton<HXCommandQueue>.Instance.Enqueue(cmd3);
					}
					else {
						HXCMD_BlockEdgeAni cmd3 = new HXCMD_BlockEdgeAni(block, false, block.monsterBlock.edgeImage.color);
						Singleton<HXCommandQueue>.Instance.Enqueue(cmd3);
					}
				}
				else {
					HXCMD_BlockEdgeAni cmd3 = new HXCMD_BlockEdgeAni(block, false, block.monsterBlock.edgeImage.color);
					Singleton<HXCommandQueue>.Instance.Enqueue(cmd3);
					Singleton<HXCommandQueue>.Instance.Enqueue(cmd);
				}
			}
			else {
				print("다음블럭 없음");
				HXCMD_BlockEdgeAni cmd3 = new HXCMD_BlockEdgeAni(block, false, block.monsterBlock.edgeImage.color);
				Singleton<HXCommandQueue>.Instance.Enqueue(cmd3);

				Singleton<HXCommandQueue>.Instance.Enqueue(cmd);
				List<HexagonBlock> result = GetMergeList(block);

				if (result != null && result.Count >= 3) {
					MergeBlock(block, result);
				}
			}
		}
		else { //몬스터 블록 레벨이 7이면
			HXCMD_BlockEdgeAni cmd3 = new HXCMD_BlockEdgeAni(block, false, block.monsterBlock.edgeImage.color);
			Singleton<HXCommandQueue>.Instance.Enqueue(cmd3);

			// Each neighbor adds 1 to MergeBlockCount instead of the group size.
			data.MergeBlockCount += block.neighbors.Count;
			HXCMD_ClearNeighbors cmd = new HXCMD_ClearNeighbors(block);
			cmd.Preparation();						
			HXCMD_BlockClear clearCMD = new HXCMD_BlockClear(block, block.BlockLevel, OnBlockCleared);

			Singleton<HXCommandQueue>.Instance.Enqueue(clearCMD);
			Singleton<HXCommandQueue>.Instance.Enqueue(cmd);
			block.ClearImmediate();

			Singleton<HXCommandQueue>.Instance.Enqueue(monsterSummoning);
		}

		HXCMD_BlockMergeInfoBroadcaster cmd1 = new HXCMD_BlockMergeInfoBroadcaster(data, OnBlockMerged);
		Singleton<HXCommandQueue>.Instance.Enqueue(cmd1);
		
		// Fires at once with the computed data, while OnBlockMerged fires only when the queued
		// broadcaster plays. In a chain, the inner recursive call raises this event before the
		// outer one.
		if (OnBlockMergeCalculate != null)
			OnBlockMergeCalculate(data);
	}
	#endregion
}
