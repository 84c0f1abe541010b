/*
 * A ScriptableObject asset holding an FPS display flag and block-creation counters that are
 * incremented by index.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DeveloperConsoleData", menuName = "DeveloperConsoleData")]
public class DeveloperConsole : ScriptableObject 
{
    public bool DisplayFPS;
    public int[] blockCreatedCount;

    public void AddBlockCreatedCount(int count)
    {
        blockCreatedCount[count]++;
    }
}
