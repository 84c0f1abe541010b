/*
 * Keeps reusable instances of each prefab, matched by name. Awake registers the first pool as
 * ObjectPool.current and builds one list per configured prefab. Each list is prewarmed with
 * defaultBufferAmount inactive copies under a container object. GetObject takes the oldest pooled
 * copy or, if canGrow is set, makes a new one. PoolObject deactivates an object and puts it back
 * in the list whose prefab name matches.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ObjectPoolItem
{
    public GameObject Prefab;
    public int defaultBufferAmount = 5;
}

public class ObjectPool : MonoBehaviour
{
    public static ObjectPool current;
    public List<GameObject>[] pooledObjects;
    public ObjectPoolItem[] Prefabs;
    public bool canGrow = true;
    public string ObjectPoolName = "ObjectPool";

    GameObject containerObject;

    void Awake()
    {
        if (current == null)
        {
            current = this;
        }
        else
        {
            Destroy(gameObject);
        }

        containerObject = new GameObject(ObjectPoolName);
        containerObject.transform.SetParent(gameObject.transform, false);

        pooledObjects = new List<GameObject>[Prefabs.Length];

        int i = 0;
        foreach (ObjectPoolItem item in Prefabs)
        {
            pooledObjects[i] = new List<GameObject>();

            int poolSize = item.defaultBufferAmount;
            for (int j = 0; j < poolSize; j++)
            {
                GameObject obj = Instantiate(item.Prefab);
                // Copies keep the prefab's exact name because GetObject and PoolObject find the
                // list by name; PoolObject ignores a renamed instance.
                obj.name = item.Prefab.name;
                if (obj.GetComponent<PoolObjectBehaviour>() != null)
                    obj.GetComponent<PoolObjectBehaviour>().SetObjectPool(this);

                PoolObject(obj);
            }

            i++;
        }
    }

    public GameObject GetContainer()
    {
        return containerObject;
    }

    public GameObject GetObject(string objectTypeName)
    {
        for (int i = 0; i < Prefabs.Length; i++)
        {
            GameObject thisPrefab = Prefabs[i].Prefab;
            if (thisPrefab.name == objectTypeName)
            {

                // Pooled objects come out inactive and still under the container, so the caller
                // activates and reparents them.
                if (pooledObjects[i].Count > 0)
                {
                    GameObject pooledObject = pooledObjects[i][0];
                    pooledObjects[i].RemoveAt(0);
                    return pooledObject;
                }
                else if (canGrow)
                {
                    // When the list is empty and canGrow is false, the loop breaks and returns
                    // null, the same result as an unknown name.
                    Debug.Log("pool grew when requesting: " + objectTypeName + ". consider expanding default size.");
                    GameObject newObj = Instantiate(Prefabs[i].Prefab);
                    newObj.name = Prefabs[i].Prefab.name;
                    if (newObj.GetComponent<PoolObjectBehaviour>() != null)
                        newObj.GetComponent<PoolObjectBehaviour>().SetObjectPool(this);
                    return newObj;
                }
                break;
            }
        }
        return null; // prefab not found
    }

    public GameObject GetObject(GameObject objectType)
    {
        return GetObject(objectType.name);
    }

    public void PoolObject(GameObject obj)
    {
        // An object whose name matches no prefab is left untouched and stays active.
        if (obj == null)
            return;

        for (int i = 0; i < Prefabs.Length; i++)
        {
            if (Prefabs[i].Prefab.name == obj.name)
            {
                if (obj != null)
                {
                    obj.SetActive(false);
                    if (containerObject != null)
                        obj.transform.SetParent(containerObject.transform);
                    pooledObjects[i].Add(obj);
                }

                return;
            }
        }
    }

    /// <summary>
    /// Checks only that a prefab with this name is configured, not that a copy is available.
    /// </summary>
    public bool ItemExist(string objectTypeName)
    {
        bool result = false;

        for (int i = 0; i < Prefabs.Length; i++)
        {
            if (Prefabs[i].Prefab.name == objectTypeName)
            {
                result = true;
                break;
            }
        }

        return result;
    }
    public bool ItemExist(GameObject obj)
    {
        return ItemExist(obj.name);
    }
}
