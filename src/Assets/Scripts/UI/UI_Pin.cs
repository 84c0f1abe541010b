/*
 * Makes this UI element follow a target GameObject's world position each frame, plus an offset.
 * Either axis can be frozen at its current value, and z is never changed. SetPin starts the
 * following and RemovePin stops it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Pin : MonoBehaviour
{
    public GameObject target;

    public Vector3 correction;
    public bool FreezeX, FreezeY;
    // Start is called before the first frame update
    void Start()
    {

    }

    public void SetPin(GameObject _target, Vector3 _correction)
    {
        target = _target;
        correction = _correction;
    }

    public void RemovePin()
    {
        target = null;
    }

    // Update is called once per frame
    void Update()
    {
        if (target != null)
        {
            // For example, a target at (4, 2) with correction (0, 1.5) and FreezeX set leaves x
            // unchanged and puts y at 3.5.
            transform.position = new Vector3(
                FreezeX ? transform.position.x : target.transform.position.x + correction.x,
                FreezeY ? transform.position.y : target.transform.position.y + correction.y,
                transform.position.z);
        }
    }
}
