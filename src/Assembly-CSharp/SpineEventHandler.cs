/*
 * Serializable pairing of a Spine event name with a UnityEvent, which SpineGoldMineWorker matches
 * by exact name.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SpineEventHandler
{
    public string EventName;
    public UnityEngine.Events.UnityEvent OnHandleEvent;
}
