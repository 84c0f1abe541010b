using UnityEngine;

public class TestMissile : MonoBehaviour
{

    public Vector3 forceVector;
    public Transform target;
    public float speed = 1f;


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Each second the position moves by a tenth of the target's world position. With the
        // target at (10,0,0) it moves 1 unit per second along that vector.
        forceVector += (target.position * 1f / 10f) * Time.deltaTime;
        transform.position = forceVector;
    }
}
