/*
 * A MonoBehaviour whose Start and Update methods have empty bodies.
 */
using UnityEngine;

public class UI_DragonsLairManager : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
