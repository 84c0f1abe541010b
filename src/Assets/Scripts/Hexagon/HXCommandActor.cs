/*
 * Empty component type that commands accept as their actor through SetActor.
 */
using UnityEngine;

public class HXCommandActor : MonoBehaviour
{

}
