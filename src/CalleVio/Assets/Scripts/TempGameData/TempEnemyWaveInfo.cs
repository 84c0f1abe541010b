/*
 * Holds an inspector-set array of WaveInfo entries, with no behaviour.
 */
using UnityEngine;

public class TempEnemyWaveInfo : MonoBehaviour
{
    public WaveInfo[] waveInfo;
}
