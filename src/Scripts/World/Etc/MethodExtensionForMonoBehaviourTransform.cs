/*
 * Extension helpers that return an existing component or add a new one, and read an AudioSource's
 * volume.
 */
using UnityEngine;

public static class MethodExtensionForMonoBehaviourTransform
{
	/// <summary>
	/// Adds a component only when GetComponent finds none, so repeated calls reuse the same
	/// instance.
	/// </summary>
	public static T GetOrAddComponent<T>(this Component child) where T : Component
	{
		T result = child.GetComponent<T>();
		if (result == null)
			result = child.gameObject.AddComponent<T>();

		return result;
	}

    public static float GetVolume(this AudioSource ad)
    {
		return ad.volume;
    }
}
