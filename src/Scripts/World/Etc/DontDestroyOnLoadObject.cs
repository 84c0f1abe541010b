/*
 * Keeps this object across scene loads, and destroys it in Awake when another object with this
 * component is found.
 */
using UnityEngine;

public class DontDestroyOnLoadObject : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        if (FindObjectsOfType<DontDestroyOnLoadObject>() != null)
        {
            DontDestroyOnLoadObject[] objs = FindObjectsOfType<DontDestroyOnLoadObject>();

            foreach (DontDestroyOnLoadObject item in objs)
            {
                if (item.gameObject.GetInstanceID() != this.gameObject.GetInstanceID())
                {
                    Destroy(this.gameObject);
                }
            }
        }
    }
}
