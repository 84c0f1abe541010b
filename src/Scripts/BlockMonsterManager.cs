/*
 * Holds an empty Initialize method on a MonoBehaviour with no state.
 */
using BackEnd.Tcp;
using UnityEngine;

public class BlockMonsterManager : MonoBehaviour
{
    public void Initialize()
    {
        
    }
}
