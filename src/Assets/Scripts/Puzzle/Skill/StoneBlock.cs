/*
 * A block buffer that counts down at every turn end and breaks itself at zero. It subscribes in
 * Awake, and OnSetBuffer resets the count and the text. Inactive objects skip the countdown, so
 * with 7 the buffer breaks at the seventh turn end while active.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StoneBlock : BlockBuffer {

	public Text TurnRemainText;
	public int initTurnRemainCount = 7;
	private int turnRemainCount = 7;

	void Awake(){
		Singleton<PlayManager>.Instance.OnTurnEndAction += OnTurnEnd;
	}

	protected override void OnSetBuffer(){
		base.OnSetBuffer();
		// From() makes the buffer shrink from 1.3 times its scale to its own scale over 0.2
		// seconds.
		this.transform.DOScale(1.3f, 0.2f).From();
		turnRemainCount = initTurnRemainCount;
		UpdateTurnRemainCount();
	}

	void OnTurnEnd(){
		if(this.gameObject.activeSelf){
			turnRemainCount--;
			UpdateTurnRemainCount();
			if(turnRemainCount <= 0){
				block.BreakBufferImmediate();
				block.BreakBufferAnimation();
			}
		}
	}

	void UpdateTurnRemainCount(){
		TurnRemainText.text = turnRemainCount.ToString();
	}



}
