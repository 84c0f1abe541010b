using UnityEngine;

/// <summary>
/// Holds no state and has empty Unity callbacks, so attaching it changes nothing.
/// </summary>
public class HXBaseSkill : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

}
