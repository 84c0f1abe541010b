/*
 * Each click moves this transform between the Lower and Upper anchor positions, going to Lower
 * first because the flag starts true.
 */
using UnityEngine;

public class CameraMover : MonoBehaviour
{
    public Transform Upper;
    public Transform Lower;

    private bool upper = true;

    public void OnClick()
    {

        if (upper)
            transform.position = Lower.position;
        else
        {
            transform.position = Upper.position;
        }

        upper = !upper;
    }

}
