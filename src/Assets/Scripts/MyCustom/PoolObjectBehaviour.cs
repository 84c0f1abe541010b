/*
 * Returns its object to a pool, either when Pooling is called or AutoPoolingDelay seconds after
 * enabling; SetObjectPool must run before that.
 */
using UnityEngine;

public class PoolObjectBehaviour : MonoBehaviour
{
    public bool AutoPooling = false;
    public float AutoPoolingDelay = 2.0f;


    private ObjectPool pool;

    private void OnEnable()
    {
        if (AutoPooling)
        {
            Invoke("Pooling", AutoPoolingDelay);
        }
    }

    public void SetObjectPool(ObjectPool _pool)
    {
        pool = _pool;
    }

    public void Pooling()
    {
        pool.PoolObject(this.gameObject);
    }
}
