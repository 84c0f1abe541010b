/*
 * Gives each component type T one shared instance, found in the scene on first access and cached
 * until that instance is destroyed.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;
    public bool UseDontDestroyOnLoad;
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }

            return instance;
        }
    }

    /// <summary>
    /// DontDestroyOnLoad applies only to root objects, so a flagged singleton under a parent is
    /// still unloaded with its scene.
    /// </summary>
    protected virtual void Start()
    {
        if (UseDontDestroyOnLoad)
        {
            if (gameObject.transform.parent == null)
            {
                DontDestroyOnLoad(this.gameObject);
            }
        }
    }

    private void OnDestroy()
    {
        instance = null;
    }
}
