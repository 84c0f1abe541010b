using UnityEngine;
using UnityEngine.UI;

public class UI_PinText : MonoBehaviour
{
    public Text text;
    public GameObject target;

    public Vector3 correction;
    public bool FreezeX, FreezeY;
    // Start is called before the first frame update
    void Start()
    {
        // Hides itself if no target is set before Start. Setting one later does not reactivate it.
        if (target == null)
            gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (target != null)
        {
            transform.position = new Vector3(
                FreezeX ? transform.position.x : target.transform.position.x + correction.x,
                FreezeY ? transform.position.y : target.transform.position.y + correction.y,
                transform.position.z);
        }
    }
}
