using UnityEngine;

public class BattleItemManager : MonoBehaviour
{
	// Start is called before the first frame update
	void Start()
	{
		// Hooks into the turn-end event; the handler body is empty.
		Singleton<PlayManager>.Instance.OnTurnEndAction += OnTurnEnd;
	}

	private void OnTurnEnd()
	{
	}
}
