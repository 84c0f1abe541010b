/*
 * Declares a component whose Start and Update bodies are empty and which keeps no state.
 */
using UnityEngine;

public class UI_QuestListItem : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
