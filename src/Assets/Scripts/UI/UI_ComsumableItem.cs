using UnityEngine;

/// <summary>
/// Start and Update are empty, so this component does nothing at runtime.
/// </summary>
public class UI_ComsumableItem : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
